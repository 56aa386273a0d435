/*
 * Saves and loads painted textures as PNG files, named by each PaintObject's unique id, in a
 * Textures folder under Application.dataPath. Saving collects every PaintObject whose
 * textureHasChanged is set, creates the folder if needed and writes each Texture2D. Loading
 * returns a new texture from the file, or null when the file is missing or empty.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/*  Class that can store and load textures, accessible from other scripts.
*/
public class TextureAssigner {
	const string FOLDER_NAME = "Textures";
	
	static void EnsureDirectoryExists(string dir){
		if(!Directory.Exists(dir)){
			Debug.Log(string.Format("Directory {0} not found. Creating it!", dir));
			Directory.CreateDirectory(dir);
		}
	}

	static void SaveTexturesOf(PaintObject[] paintObjs){
		Utils.ResetDurationCheck();
		string dir = Application.dataPath +  "/" + FOLDER_NAME;
		EnsureDirectoryExists(dir);

		for(int n = 0; n < paintObjs.Length; n++){
			// Textures that are not Texture2D, such as a render texture still shown while drawing,
			// come back null and are skipped.
			Texture2D tex = paintObjs[n].GetComponent<Renderer>().material.mainTexture as Texture2D;
			if(tex != null){
				byte[] bytes = tex.EncodeToPNG();
				File.WriteAllBytes(GetFullPath(paintObjs[n].GetUniqueId()), bytes);
			}
		}
		Debug.Log(string.Format("Finished saving textures. Took {0} milli-seconds", Utils.GetDuration()));
	}

	public static void SaveTexturesOfChangedPaintObjects(){
		PaintObject[] allPaintObjs = Object.FindObjectsOfType<PaintObject>();
		List<PaintObject> objsToSave = new List<PaintObject>();
		for(int n = 0; n < allPaintObjs.Length; n ++){
			if(allPaintObjs[n].textureHasChanged){
				objsToSave.Add(allPaintObjs[n]);
			}
		}

		SaveTexturesOf(objsToSave.ToArray());
	}

	public static string GetFullPath(int id){
		// Example: id 42 gives <dataPath>/Textures/42.png.
		string fileName = id + ".png";
		return Application.dataPath +  "/" +FOLDER_NAME + "/" + fileName;
	}

	public static Texture LoadTexture(int id){
		// LoadImage resizes this 1×1 placeholder to the image's dimensions.
		Texture2D tex = new Texture2D(1, 1);
		string path = GetFullPath(id);
		if(File.Exists(path)){
			byte[] data = File.ReadAllBytes(path);
			if(data != null && data.Length > 0){
				tex.LoadImage(data);
				return tex;
			}
		}
		// Frees the unused placeholder before returning null.
		Utils.SafeDestroy(tex);
		return null;
	}
}
