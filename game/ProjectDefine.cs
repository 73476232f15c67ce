/*
 * Holds the project's shared name constants: Unity layer names, the sorting layer name, GameObject
 * tags, scene node names, material names and effect or resource names, plus a map aspect ratio and
 * an ice freeze time. Each string must match the spelling used in the project's settings or
 * assets, because Unity looks up layers, tags and names by exact string.
 */
using UnityEngine;

public class ProjectDefine
{
    public static readonly string LAYER_GROUND = "Ground";
    public static readonly string LAYER_FLY = "Fly";
    public static readonly string LAYER_MINIMAP = "Minmap";
    public static readonly string LAYER_ROLE = "Role";
    public static readonly string LAYER_MONSTER = "Monster";

    /// <summary>
    /// Sorting layers and physics layers are separate lists in Unity, so this matches LAYER_ROLE by
    /// name only; EntryLayerManager puts ground renderers on this sorting layer.
    /// </summary>
    public static readonly string SORTING_LAYER_ROLE = "Role";

    public class MapDefine
    {
        /// <summary>
        /// 16/9 evaluated in floating point, about 1.778.
        /// </summary>
        public static readonly float ASPECT_RATIO = 16.0f / 9.0f;
    }

    public static readonly string GROUND_TAG = "ground";

    public static readonly string TOWER_GROUND_TAG = "towerGround";

    public static readonly string MAP_BACKIMAGE_TAG = "BackImage";

    public static readonly string TAG_SPAWNER = "Spawner";

    public static readonly string BOTTOM_GROUND_TAG = "bottomGround";

    public static readonly string TAG_MAINCITY = "MainCity";

    public static readonly string TAG_TOWERROOT = "TowerRoot";

    public static readonly string TAG_POOLROOT = "PoolRoot";
    
    public static readonly string TAG_NPC = "npc";

    public static readonly string SPAWNER_ROOT_NAME = "SpawnerRoot";

    public static readonly string SCENE_ROOT_NODE_NAME = "Root";

    public static readonly string LEAN_SELECT_NODE_NAME = "SelectDown"; 

    public static readonly string SPRITE_MATERIAL_OUTLINE = "SpriteOutLine";

    public static readonly string SPRITE_MATERIAL_OUTLINE_SHINE = "SpriteOutLineShine";

    public static readonly string CATAPULT_STONE = "CatapultStone";
    
    public static readonly string SMOKE_EFFECT = "SmokeEffect";

    public static readonly string SMALL_EXPLOSIION = "SmallExplosion";

    public static readonly string STORM_EFFECT = "WindStorm";

    public static readonly string STORM = "Storm";

    public static readonly string STONE_EFFECT = "Stone";

    public static readonly string CANNON_MUZZLE_EFFECT = "WFXMR_Explosion Small";

    public static readonly string CANNON_BALL_EFFECT = "WFXMR_ExplosiveSmokeGround Small";

    public static readonly uint ICE_FREEZE_TIME = 20;
}
