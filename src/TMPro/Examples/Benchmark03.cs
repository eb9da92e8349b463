/*
 * Spawns NumberOfNPC text objects at the origin, each showing a yellow "@" at size 96, to compare
 * two text renderers. A SpawnType of 0 adds a TextMeshPro component, and any other value adds a
 * legacy TextMesh using TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;

        public int NumberOfNPC = 12;

        /// <summary>
        /// Only read when SpawnType is not 0, and it must be assigned for that path.
        /// </summary>
        public Font TheFont;


        void Awake()
        {
        }


        void Start()
        {
            // Every object is placed at the same position, so they all overlap.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    // Text Mesh Pro Implementation
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0f, 0);

                    TextMeshPro textMeshText = go.AddComponent<TextMeshPro>();
                    textMeshText.alignment = TextAlignmentOptions.Center;
                    textMeshText.fontSize = 96;
                    textMeshText.text = "@";
                    textMeshText.color = new Color32(255, 255, 0, 255);
                }
                else 
                {
                    // Text Mesh Implementation
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0f, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material; // Need to do this otherwise TextMesh creates new instance of the font.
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
