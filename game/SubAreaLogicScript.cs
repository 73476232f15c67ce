/*
 * When a hero-tagged or monster-tagged collider enters this trigger, it rebuilds the matching
 * static line list in GameManager from every object on that side.
 */
using UnityEngine;

public class SubAreaLogicScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag(GameConst.TagHero))
        {
            // Cleared first, so the list is rebuilt each time instead of growing. Entry i belongs
            // to AllHeroObjs[i], and every hero object needs a HeroBaseAttr component.
            GameManager.HeroCurSubLine.Clear();
            foreach (GameObject hero in GameManager.GetInstance().HeroScripts.AllHeroObjs)
            {
                GameManager.HeroCurSubLine.Add(hero.GetComponent<HeroBaseAttr>().CurLineOnMap);
            }
        }
        else if (collider.CompareTag("Monster"))
        {
            GameManager.monsterCurSubLine.Clear();
            foreach (GameObject monster in GameManager.GetInstance().MonsterScripts.AllMonsterObjs)
            {
                GameManager.monsterCurSubLine.Add(monster.GetComponent<MonsterBaseAttr>().CurLineOnMap);
            }
        }
    }
}
