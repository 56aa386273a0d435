/*
 * Drives the gallery scene end to end. Each test gets its own temporary data folder, builds the
 * scene with Program.Load and feeds frames to Program.RunLine as text lines. It then checks the
 * results by reading the scene's objects. The static helpers find the player, a painting by name,
 * the strokes under the TexturePainter's brush container and the spray can's label texture.
 * MenuTests does the same for the menu scene. Every test shares the static Engine, so they run one
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Painting;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds the gallery through the start and drives it with typed frames.
/// </summary>
public class GalleryTests {
    /// <summary>
    /// A new folder under the temp directory for each test keeps paintings saved by one test out of
    /// the next, which the save test relies on when it lists the Textures folder.
    /// </summary>
    public GalleryTests(){
        Application.dataPath = Path.Combine(Path.GetTempPath(), "gallery-tests", Guid.NewGuid().ToString());
        Program.Load("gallery");
    }

    static void Run(string line) => Program.RunLine(line);
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static Transform Player => Find<PlayerScript>().transform;
    static PaintObject Painting(string name) => Object.FindObjectsOfType<PaintObject>().First(p => p.name == name);
    static Texture TextureOf(Component c) => c.GetComponent<Renderer>().sharedMaterial.mainTexture;
    /// <summary>
    /// Live strokes are read as children of the brush container; the tests expect none left once a
    /// painting is baked.
    /// </summary>
    static Transform[] Brushes => Find<TexturePainter>().brushContainer.transform.Cast<Transform>().ToArray();
    /// <summary>
    /// The name of the label's texture, such as label1, shows which colour the can holds.
    /// </summary>
    static string Label => TextureOf(Find<SprayCan>().canLabelSection.transform).name;

    [Fact]
    public void WalksRunsTurnsAndClampsThePitch(){
        Run("50 W");
        float walked = Player.position.z;
        Assert.InRange(walked, 0.5f, 0.85f);
        Run("50 W LeftShift");
        Assert.InRange(Player.position.z - walked, 1.5f, 2f);
        Run("Mouse_X=90");
        // A Mouse_X of 90 must leave the player facing +x, so forward.x is 1 to three places.
        Assert.Equal(1f, Player.forward.x, 3);
        Run("Mouse_Y=100");
        // Sin of 60 degrees is about 0.866, so the camera must stop at a 60 degree pitch even
        // though Mouse_Y asked for 100.
        Assert.Equal(Mathf.Sin(60f * Mathf.Deg2Rad), Camera.main.transform.forward.y, 3);
    }

    [Fact]
    public void JumpsAndLandsWithAFootstep(){
        Run("Space");
        Run("10");
        Assert.True(Player.position.y > 2f);
        // At most 100 frames are allowed for the player to come back down to within 0.001 of the
        // height of 1 checked below.
        for(int n = 0; n < 100 && Player.position.y > 1.001f; n++){
            Run("");
        }
        Assert.Equal(1f, Player.position.y, 3);
        AudioSource steps = Player.GetComponent<AudioSource>();
        Assert.True(steps.isPlaying);
        Assert.StartsWith("step", steps.clip.name);
    }

    [Fact]
    public void KeepsThePlayerWithinTheGallery(){
        // The player is placed outside the gallery and must be pulled back within one frame to
        // between 24 and 25.01 from centerPoint.
        Player.position = new Vector3(20f, 1f, 20f);
        Run("");
        Assert.InRange(Vector3.Distance(Player.position, Find<GalleryScript>().centerPoint.position), 24f, 25.01f);
    }

    [Fact]
    public void EscapeStopsAndResumesInput(){
        Run("Escape");
        Run("20 W");
        // While input is stopped, 20 frames with W held must leave z at 0.
        Assert.Equal(0f, Player.position.z, 3);
        Run("Escape");
        Run("20 W");
        Assert.True(Player.position.z > 0.1f);
    }

    [Fact]
    public void SpraysAtTheAimedUvAndNotOnTheFloor(){
        SprayCan can = Find<SprayCan>();
        Run("Mouse_Y=-60");
        // With the view tilted down, spraying hits the floor, which must leave no strokes and no
        // effect.
        Run("5 F");
        Assert.Empty(Brushes);
        Assert.False(can.sprayPaintEffect.isPlaying);

        Run("Mouse_Y=60 Mouse_X=5.71");
        Run("3 F");
        Assert.NotEmpty(Brushes);
        // The stroke lands at local (0.25, 0) on the canvas, and only North0 is marked as changed.
        Assert.Equal(0.25f, Brushes[0].localPosition.x, 2);
        Assert.Equal(0f, Brushes[0].localPosition.y, 2);
        Assert.True(Painting("North0").textureHasChanged);
        Assert.False(Painting("North1").textureHasChanged);
        Assert.True(can.sprayPaintEffect.isPlaying);
        // One frame without F stops the spray effect.
        Run("");
        Assert.False(can.sprayPaintEffect.isPlaying);
    }

    /// <summary>
    /// Sprays North0, turns round and aims at South0, which bakes North0.
    /// </summary>
    static void PaintNorthThenSwitchToSouth(){
        // Mouse0 does the spraying here, as F does in the other tests.
        Run("3 Mouse0");
        Run("Mouse_X=180");
        Run("F");
        Run("2");
    }

    [Fact]
    public void SwitchingPaintingsBakesTheFirst(){
        PaintNorthThenSwitchToSouth();
        Texture baked = TextureOf(Painting("North0"));
        Assert.IsType<Texture2D>(baked);
        // The baked texture is 64 pixels wide, the same width the reload test checks.
        Assert.Equal(64, baked.width);
        Assert.Empty(Brushes);
        Assert.Same(Painting("South0"), Find<TexturePainter>().objBeingDrawnOn);
    }

    [Fact]
    public void BakesWhenMaxBrushesPileUp(){
        TexturePainter painter = Find<TexturePainter>();
        // A limit of 3 lets 20 frames of F show that strokes are baked away before they pile up
        // past it.
        painter.maxBrushes = 3;
        for(int n = 0; n < 20; n++){
            Run("F");
            Assert.True(Brushes.Length <= 3);
        }
        Assert.IsType<Texture2D>(TextureOf(painter.canvas.transform));
    }

    [Fact]
    public void PicksColoursWithNumberKeysAndTheScrollWheel(){
        Run("Alpha2");
        // Alpha2 picks index 1, so the label is label1 and new strokes take Scenes.Colors[1].
        Assert.Equal("label1", Label);
        Run("3 F");
        Assert.Equal(Scenes.Colors[1], Brushes.Last().GetComponent<Renderer>().sharedMaterial.color);
        Run("Alpha9");
        Assert.Equal("label1", Label);
        Run("Q Mouse_ScrollWheel=-0.1");
        // While Q is held, the scroll leaves the label alone. It takes effect on the first frame
        // after Q is released: scrolling down from label1 gives label4, then scrolling up from
        // label4 gives label0.
        Run("Q");
        Assert.Equal("label1", Label);
        Run("");
        Assert.Equal("label4", Label);
        Run("Q Mouse_ScrollWheel=0.1");
        Run("");
        Assert.Equal("label0", Label);
    }

    [Fact]
    public void SavesChangedPaintingsAndLoadsThemAtTheNextStart(){
        PaintNorthThenSwitchToSouth();
        // P saves only paintings marked as changed, each as its unique id plus .png in the
        // Textures folder under dataPath.
        Run("P");
        string[] saved = Directory.GetFiles(Path.Combine(Application.dataPath, "Textures")).Select(Path.GetFileName).ToArray();
        Assert.Equal(new[] { Painting("North0").GetUniqueId() + ".png" }, saved);

        // Loading again with the same dataPath must read the saved file: North0 comes back 64 wide
        // and marked as changed, while North1 keeps its own texture.
        Program.Load("gallery");
        Run("");
        Assert.Equal(64, TextureOf(Painting("North0")).width);
        Assert.True(Painting("North0").textureHasChanged);
        Assert.Equal("North1", TextureOf(Painting("North1")).name);
        Assert.False(Painting("North1").textureHasChanged);
    }

    static NewNpcScript OneVisitor(int chanceToLeave, int chanceGoToNewRoom){
        NpcSpawner spawner = Find<NpcSpawner>();
        // The values are set on the prefab before the next frame because Instantiate copies its
        // fields into each visitor; one visitor and a speed of 20 keep the test short.
        spawner.maxNpcs = 1;
        spawner.npcPrefab.GetComponent<NavMeshAgent>().speed = 20f;
        NewNpcScript npc = spawner.npcPrefab.GetComponent<NewNpcScript>();
        npc.chanceToLeave = chanceToLeave;
        npc.chanceGoToNewRoom = chanceGoToNewRoom;
        npc.chanceToBuyPainting = 100;
        Run("");
        return Find<NewNpcScript>();
    }

    /// <summary>
    /// A bought print is held as a child of holdPrintPos.
    /// </summary>
    static bool HoldsPrint(NewNpcScript visitor) => visitor.holdPrintPos.Cast<Transform>().Any();

    [Fact]
    public void VisitorBuysAPrintOfAPaintedPaintingAndLeaves(){
        foreach(PaintObject painting in Object.FindObjectsOfType<PaintObject>()){
            // Every painting is marked as changed, so any painting the visitor picks can be
            // bought.
            painting.MarkTextureAsChanged();
        }
        NewNpcScript visitor = OneVisitor(-1, 0);
        for(int n = 0; n < 1000 && !HoldsPrint(visitor); n++){
            Run("");
        }
        Transform print = visitor.holdPrintPos.Cast<Transform>().Single();
        Assert.Contains(TextureOf(print), Object.FindObjectsOfType<PaintObject>().Select(p => TextureOf(p)));
        // Up to 1000 frames are allowed for the visitor to leave and be destroyed; one frame later
        // the spawner must fill the free slot.
        for(int n = 0; n < 1000 && visitor; n++){
            Run("");
        }
        Assert.False(visitor);
        Run("");
        Assert.NotNull(Find<NewNpcScript>());
    }

    [Fact]
    public void VisitorSkipsAnUnpaintedPainting(){
        // With nothing painted, after 300 frames the visitor must still be there and hold no
        // print.
        NewNpcScript visitor = OneVisitor(-1, 0);
        Run("300");
        Assert.True(visitor);
        Assert.False(HoldsPrint(visitor));
    }

    [Fact]
    public void VisitorGoingToANewRoomPicksAPaintingThere(){
        // With chanceGoToNewRoom set to 101, destinations over 300 frames must reach both z = 3
        // and z = -3.
        NavMeshAgent agent = OneVisitor(-1, 101).GetComponent<NavMeshAgent>();
        var spots = new System.Collections.Generic.HashSet<float>();
        for(int n = 0; n < 300; n++){
            Run("");
            spots.Add(agent.destination.z);
        }
        Assert.Contains(3f, spots);
        Assert.Contains(-3f, spots);
    }
}

public class MenuTests {
    public MenuTests(){
        Program.Load("menu");
    }

    [Fact]
    public void BrushesSpawnAndClearAtTheirMaximum(){
        MainMenuBrushSpawner spawner = Object.FindObjectOfType<MainMenuBrushSpawner>();
        // With a limit of 3, the count must reach 3 and never pass it. Each scale must stay
        // between minSize and maxSize, and no brush may change colour between frames.
        spawner.maxBrushes = 3;
        int most = 0;
        var colours = new Dictionary<Transform, Color>();
        for(int n = 0; n < 400; n++){
            Program.RunLine("");
            Transform[] brushes = spawner.transform.Cast<Transform>().ToArray();
            most = Math.Max(most, brushes.Length);
            Assert.All(brushes, b => Assert.InRange(b.localScale.x, spawner.minSize, spawner.maxSize));
            foreach(Transform brush in brushes){
                Color colour = brush.GetComponent<Renderer>().sharedMaterial.color;
                // On a brush's first sighting the default is its own colour, so only later frames
                // can fail.
                Assert.Equal(colours.GetValueOrDefault(brush, colour), colour);
                colours[brush] = colour;
            }
        }
        Assert.Equal(3, most);
    }

    [Fact]
    public void HoveredButtonGrowsAndShrinksBackAndTheLogoTurns(){
        Transform play = Object.FindObjectsOfType<MenuButton>().First(b => b.name == "Play").transform;
        Transform logo = Object.FindObjectOfType<RotateObject>().transform;
        Program.RunLine("");
        // 100 frames hovering Play grow its height to 1.2, and 100 frames on Quit return it to 1;
        // meanwhile the logo's forward.z must drop below 0.9.
        Program.RunLine("100 hover=Play");
        Assert.Equal(1.2f, play.localScale.y, 2);
        Program.RunLine("100 hover=Quit");
        Assert.Equal(1f, play.localScale.y, 2);
        Assert.True(logo.forward.z < 0.9f);
    }
}
