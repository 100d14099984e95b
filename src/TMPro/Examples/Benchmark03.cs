/*
 * In Start, spawns NumberOfNPC text objects at the origin, each showing a single "@" at size 96 in
 * the same opaque color. Each uses TextMeshPro when SpawnType is 0 and legacy TextMesh otherwise.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }

        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Any SpawnType other than 0 takes the TextMesh branch.
                if (SpawnType == 0)
                {
                    // TextMeshPro Implementation
                    GameObject go = new GameObject();
                    // Every object is placed at the same position, so all copies overlap.
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // TextMesh
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // This branch needs TheFont assigned; the renderer uses the font's own
                    // material so glyphs draw from that font's texture.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }

        
    }
}
