using UnityEngine;

namespace Player
{
    // "Block Editor" (debug scene): the shipped "Battle Arena" with lights, a Builder (block editing along its camera's
    // centre ray, in Photon's offline mode, which this serverless scene plays in) whose "Camera" child flies with
    // EditorLikeCameraMovement (axis "Horizontal"/"Vertical" move it).
    public static class BlockEditorSetup
    {
        public static void Build()
        {
            PhotonNetwork.offlineMode = true;
            // The pointer is locked and hidden while editing, as a desktop build does.
            ControlFreak2.CFCursor.visible = false;
            BlockPalette palette = Resources.Load<BlockPalette>("Battle Block Palette");
            MapLoader.ImportFromObject(Resources.Load<MapObject>("Battle Arena"), palette.blockSet, 1, true);

            GameObject cursor = new GameObject("Cursor");
            cursor.SetActive(false);

            GameObject editor = new GameObject("Builder");
            editor.transform.position = new Vector3(8f, 4f, 3f);
            Builder builder = editor.AddComponent<Builder>();
            builder.cursor = cursor;
            builder.monitorCursor = true;
            // The editor's character capsule, which a solid block may not be placed into.
            CharacterCollider body = editor.AddComponent<CharacterCollider>();
            body._radius = 0.4f;
            body._height = 1.8f;

            GameObject camera = new GameObject("Camera");
            camera.transform.SetParent(editor.transform, false);
            camera.transform.eulerAngles = new Vector3(30f, 0f, 0f);
            camera.AddComponent<Camera>();
            camera.AddComponent<EditorLikeCameraMovement>();
        }
    }
}
