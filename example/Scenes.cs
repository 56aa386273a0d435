/*
 * Builds each scene in code before the first frame, creating objects, adding components and wiring
 * the fields that the scripts read. Gallery sets up the floor, two rooms of paintings, the player
 * with its camera and spray can, a texture painter set apart from the room, the colour bar, the
 * visitor spawner and the game controller. Menu sets up a brush spawner, two buttons and a turning
 * logo. Both scenes share the paint cursor, and the private builders below give each object its
 * name, parent, place and its own white material.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;
using Assets.Scripts.Painting;

/// <summary>
/// The scenes, laid out in code as the editor would hold them. Art (textures, clips, materials) is a
/// blank placeholder.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Five colours shared by the colour bar, the menu brush spawner and the spray can, which gets
    /// exactly one label texture per entry, so adding a colour also adds a label.
    /// </summary>
    public static readonly Color[] Colors = {
        new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(0f, 0f, 0f)
    };
    /// <summary>
    /// The floor's layer; the player's grounded mask is 1 &lt;&lt; 8 = 256, so only objects on this
    /// layer count as ground.
    /// </summary>
    public const int GroundLayer = 8;

    public static void Gallery(){
        // Turned 90 degrees about x so the quad lies flat at height 0, and scaled to 60 by 60 so
        // it spans -30 to 30 around the origin.
        GameObject floor = Quad("Floor", null, Vector3.zero, new Vector3(90f, 0f, 0f), new Vector3(60f, 60f, 1f));
        floor.layer = GroundLayer;

        GalleryScript gallery = Make("Gallery", null, Vector3.zero).AddComponent<GalleryScript>();
        gallery.centerPoint = Make("Center", gallery.transform, Vector3.zero).transform;
        gallery.rooms = new[] { Room(gallery, "North", 5f, 0f), Room(gallery, "South", -5f, 180f) };
        gallery.printPrefab = Prefab(Make("Print", null, Vector3.zero), new Vector3(0.4f, 0.3f, 1f));

        // Starts one unit above the floor, the height at which a Rigidbody here comes to rest on a
        // collider, so it stands on the floor from the first frame.
        GameObject player = Make("Player", null, Vector3.up);
        player.AddComponent<Rigidbody>();
        InputMoveScript move = player.AddComponent<InputMoveScript>();
        move.groundedMask = 1 << GroundLayer;
        player.AddComponent<PlayerScript>();
        player.AddComponent<MouseLook>();
        player.AddComponent<AudioSource>();
        FootstepsScript steps = player.AddComponent<FootstepsScript>();
        steps.possibleFootSteps = new[] { new AudioClip("step1", 0.3f), new AudioClip("step2", 0.3f) };
        steps.groundedCheck = move;
        player.AddComponent<KeepWithinDistanceOf>().centerPoint = gallery.centerPoint;
        // Has no target texture, so it is the camera that Camera.main returns and that the paint
        // cursor aims from; the canvas camera below renders into a texture and is skipped.
        GameObject cam = Make("Camera", player.transform, new Vector3(0f, 0.6f, 0f));
        cam.AddComponent<Camera>();

        GameObject can = Make("SprayCan", cam.transform, new Vector3(0.3f, -0.3f, 0.5f));
        can.AddComponent<Animator>();
        can.AddComponent<AudioSource>();
        SprayCan sprayCan = can.AddComponent<SprayCan>();
        sprayCan.shakeSound = new AudioClip("shake", 0.5f);
        sprayCan.spraySound = new AudioClip("spray", 1f);
        sprayCan.labelTextures = Colors.Select((c, n) => (Texture)Blank("label" + n, 8)).ToArray();
        sprayCan.canLabelSection = Make("Label", can.transform, Vector3.zero);
        Paint(sprayCan.canLabelSection, null);
        GameObject spray = Make("Spray", can.transform, new Vector3(0f, 0f, 0.2f));
        Paint(spray, null);
        sprayCan.sprayPaintEffect = spray.AddComponent<ParticleSystem>();

        Cursor();

        // Placed at x = 100, beyond the floor; its canvas gets a renderer but no collider, so
        // raycasts from the player never hit it.
        TexturePainter painter = Make("Painter", null, new Vector3(100f, 0f, 0f)).AddComponent<TexturePainter>();
        painter.canvas = Make("Canvas", painter.transform, Vector3.zero);
        Paint(painter.canvas, null);
        GameObject canvasCam = Make("CanvasCamera", painter.transform, new Vector3(0f, 0f, -1f));
        painter.canvasCam = canvasCam.AddComponent<Camera>();
        painter.canvasCam.orthographicSize = 0.5f;
        painter.canvasCam.targetTexture = new RenderTexture(64, 64, 24) { name = "canvas" };
        painter.textureGrabber = canvasCam.AddComponent<GetTextureOfView>();
        painter.brushContainer = Make("Brushes", painter.transform, Vector3.zero);

        GameObject bar = Make("ColorBar", null, Vector3.zero);
        bar.AddComponent<AudioSource>().clip = new AudioClip("select", 0.2f);
        ColorSelection selection = bar.AddComponent<ColorSelection>();
        selection.colors = Colors;
        // Built with a RectTransform so that Image.rectTransform, which casts the transform, is
        // not null.
        GameObject swatch = new GameObject("Swatch", typeof(RectTransform));
        swatch.AddComponent<Image>();
        Engine.Prefab(swatch);
        selection.colorSwatchPrefab = swatch;

        NpcSpawner spawner = Make("NpcSpawner", null, new Vector3(0f, 1f, -10f)).AddComponent<NpcSpawner>();
        GameObject visitor = Make("Visitor", null, Vector3.zero);
        visitor.AddComponent<NavMeshAgent>();
        visitor.AddComponent<NewNpcScript>().holdPrintPos = Make("Hands", visitor.transform, new Vector3(0f, 0.2f, 0.4f)).transform;
        spawner.npcPrefab = Prefab(visitor, new Vector3(0.5f, 2f, 1f));

        GameController controller = Make("GameController", null, Vector3.zero).AddComponent<GameController>();
        controller.gallery = gallery;
        controller.npcSpawner = spawner;
    }

    public static void Menu(){
        Cursor();
        MainMenuBrushSpawner spawner = Make("BrushSpawner", null, Vector3.zero).AddComponent<MainMenuBrushSpawner>();
        spawner.possibleColors = Colors;
        spawner.maxBrushes = 20;
        foreach(string button in new[] { "Play", "Quit" }){
            // Play sits at y = -1 and Quit at y = -2; keep these names, since pointer hovering
            // finds a button by its name.
            Paint(Make(button, null, new Vector3(0f, button == "Play" ? -1f : -2f, 0f)), null).gameObject.AddComponent<MenuButton>();
        }
        GameObject logo = Make("Logo", null, new Vector3(0f, 2f, 0f));
        Paint(logo, null);
        logo.AddComponent<RotateObject>().yRotSpeed = 45f;
    }

    /// <summary>
    /// PaintCursor copies one of these two materials at random for each brush and tints only the
    /// copy, so these originals keep their colour.
    /// </summary>
    static void Cursor(){
        PaintCursor cursor = Make("PaintCursor", null, Vector3.zero).AddComponent<PaintCursor>();
        cursor.brushPrefab = Prefab(Make("Brush", null, Vector3.zero), new Vector3(0.05f, 0.05f, 1f));
        cursor.brushMaterials = new[] { new Material { name = "round" }, new Material { name = "splat" } };
    }

    /// <summary>
    /// Two paintings on one wall, each with a spot two units in front where visitors stand.
    /// </summary>
    static GalleryScript.Room Room(GalleryScript gallery, string name, float z, float yaw){
        // Paintings n = 0 and 1 stand 3 units apart at height 1.6 on the wall at z. Each spot lies
        // along its painting's local -z, which the 180 degree yaw turns toward the centre on the
        // South wall, so North0's spot is near z = 3 and South0's is near z = -3. Paintings are
        // saved and loaded under an id made from their position, so moving one detaches it from
        // its saved texture.
        var room = new GalleryScript.Room { paintings = new PaintObject[2] };
        for(int n = 0; n < 2; n++){
            GameObject painting = Quad(name + n, gallery.transform, new Vector3(3f * n, 1.6f, z), new Vector3(0f, yaw, 0f), new Vector3(2f, 1.5f, 1f));
            room.paintings[n] = painting.AddComponent<PaintObject>();
            room.paintings[n].lookAtSpot = Make("Spot", painting.transform, new Vector3(0f, -0.4f, -2f)).transform;
        }
        return room;
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition){
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Colliders are tested as their transform's unit quad, so the scale, not the empty mesh, sets
    /// the area that raycasts hit.
    /// </summary>
    static GameObject Quad(string name, Transform parent, Vector3 position, Vector3 eulerAngles, Vector3 scale){
        GameObject quad = Make(name, parent, position);
        quad.transform.localEulerAngles = eulerAngles;
        quad.transform.localScale = scale;
        quad.AddComponent<MeshCollider>().sharedMesh = new Mesh();
        Paint(quad, Blank(name, 32));
        return quad;
    }

    static GameObject Prefab(GameObject go, Vector3 scale){
        go.transform.localScale = scale;
        Paint(go, null);
        Engine.Prefab(go);
        return go;
    }

    static Renderer Paint(GameObject go, Texture tex){
        Renderer rend = go.AddComponent<Renderer>();
        rend.sharedMaterial = new Material { color = new Color(1f, 1f, 1f), mainTexture = tex };
        return rend;
    }

    static Texture2D Blank(string name, int size){
        return new Texture2D(size, size) { name = name };
    }
}
