/*
 * Carries the role ID that RoleAndStoryTab uses to look up wiki text.
 */
using UnityEngine;

public class RoleBtn : MonoBehaviour
{
    public int m_RoleID;
    void Start()
    {

    }

}
