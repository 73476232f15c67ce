/*
 * Contract for judging a level goal: initialised with data, then queried.
 */
using UnityEngine;

public interface IDestinationJudge
{
    void Init(object data);
    bool IsPass(); //成功
    bool IsPlaying(); //进行中
    int GetPassStarNum(); //获取星数
}
