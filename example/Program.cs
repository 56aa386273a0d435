using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part. It builds a scene and runs one frame per line of standard
/// input (N frames when the line holds a number N) with the keys and axis values that the line names.
/// </summary>
public static class Program {
    static MenuButton hovered;

    public static void Main(string[] args){
        Load(args.Length > 0 ? args[0] : "gallery");
        string line;
        while((line = Console.ReadLine()) != null){
            RunLine(line);
        }
    }

    public static void Load(string scene){
        Engine.Reset();
        hovered = null;
        if(scene == "menu"){
            Scenes.Menu();
        }
        else{
            Scenes.Gallery();
        }
    }

    /// <summary>
    /// Words: a frame count, held keys (KeyCode names), axes as NAME=VALUE with _ for a space,
    /// hover=NAME for the pointer on a menu button, and show to print the scene after the frames.
    /// </summary>
    public static void RunLine(string line){
        var keys = new List<KeyCode>();
        var axes = new Dictionary<string, float>();
        int frames = 1;
        bool show = false;
        foreach(string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)){
            string[] pair = word.Split('=');
            if(int.TryParse(word, out int count)){
                frames = count;
            }
            else if(word == "show"){
                show = true;
            }
            else if(pair[0] == "hover"){
                Hover(pair[1]);
            }
            else if(pair.Length == 2){
                axes[pair[0].Replace('_', ' ')] = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            else{
                keys.Add(Enum.Parse<KeyCode>(word));
            }
        }
        for(int n = 0; n < frames; n++){
            Engine.RunFrame(keys, axes);
        }
        if(show){
            Show();
        }
    }

    /// <summary>
    /// The engine's UI: the button under the pointer grows, the one it left shrinks back.
    /// </summary>
    static void Hover(string buttonName){
        MenuButton button = Object.FindObjectsOfType<MenuButton>().FirstOrDefault(b => b.name == buttonName);
        if(hovered && hovered != button){
            hovered.Scale(false);
        }
        if(button){
            button.Scale(true);
        }
        hovered = button;
    }

    /// <summary>
    /// The stand-in's screen and speaker: each active object, what it shows and what it plays.
    /// </summary>
    static void Show(){
        foreach(Transform t in Object.FindObjectsOfType<Transform>()){
            string line = t.name + " at " + t.position + " facing " + t.forward + " size " + t.lossyScale;
            Renderer rend = t.GetComponent<Renderer>();
            if(rend != null){
                Texture tex = rend.sharedMaterial.mainTexture;
                line += " colour " + rend.sharedMaterial.color + (tex == null ? "" : " texture " + tex.name + " " + tex.width + "x" + tex.height);
            }
            AudioSource source = t.GetComponent<AudioSource>();
            if(source != null && source.isPlaying){
                line += " playing " + source.clip.name;
            }
            Console.WriteLine(line);
        }
        Console.WriteLine();
    }
}
