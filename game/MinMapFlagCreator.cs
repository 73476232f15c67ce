/*
 * Loads a material by address and, once it arrives, hangs a two-triangle quad mesh under the given
 * transform on the minimap layer, using that material. The caller gets nothing back to track or
 * cancel the flag.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class MinMapFlagCreator
{
    /// <summary>
    /// 在小地图上创建小旗子
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="material"></param>
    public static void CreateMinMapFlag(Transform trans, string material) {
        // Everything below runs in the load callback, so the flag is built only after the material
        // load completes.
        Addressables.LoadAssetAsync<Material>(material).Completed += (handle) =>
        {
            GameObject flagObj = new GameObject("minMapFlagObj");
            flagObj.transform.SetParent(trans);
            flagObj.layer = LayerMask.NameToLayer(ProjectDefine.LAYER_MINIMAP);
            Mesh mesh = null;

            MeshFilter meshFilter = flagObj.AddComponent<MeshFilter>();
            MeshRenderer meshRenderer = flagObj.AddComponent<MeshRenderer>();

            meshFilter.mesh = mesh = new Mesh();

            int vertexCount = 6;

            float radius = 0.5f;

            Vector3[] newVertices = new Vector3[vertexCount];

            Vector3 groundPos = trans.position;

            // The quad is r wide and 2r tall beside the transform's world x and y. The
            // two-argument constructor leaves z at 0. With r = 0.5 and the transform at (4, 2),
            // the corners are (4, 1.5), (4.5, 1.5), (4, 2.5) and (4.5, 2.5).
            newVertices[0] = new Vector3(groundPos.x, groundPos.y - radius);
            newVertices[1] = new Vector3(groundPos.x + radius, groundPos.y - radius);
            newVertices[2] = new Vector3(groundPos.x, groundPos.y + radius);
            newVertices[3] = new Vector3(groundPos.x + radius, groundPos.y + radius);

            int[] tri = new int[vertexCount];
            // Indices 0,2,1 and 1,2,3 split the quad along its 1–2 diagonal. Both run clockwise
            // when viewed looking along +z, the order Unity draws as front-facing.
            tri[0] = 0;
            tri[1] = tri[4] = 2;
            tri[2] = tri[3] = 1;
            tri[5] = 3;


            mesh.vertices = newVertices;
            mesh.name = "mapflag";
            mesh.triangles = tri;

            mesh.RecalculateNormals();
            meshRenderer.material = handle.Result;
        };
    }
}
