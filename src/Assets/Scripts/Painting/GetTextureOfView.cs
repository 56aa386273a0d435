using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Painting{
	/// <summary>
	/// Sits on the canvas camera and copies what it rendered into a new texture.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class GetTextureOfView : MonoBehaviour {
		public Texture2D capturedTex {get; private set;}

		/// <summary>
		/// Waits for the end of the frame, when the camera has rendered, then reads its target texture.
		/// </summary>
		public IEnumerator CaptureViewIntoTexture(){
			yield return new WaitForEndOfFrame();
			RenderTexture view = GetComponent<Camera>().targetTexture;
			RenderTexture.active = view;
			Texture2D tex = new Texture2D(view.width, view.height);
			tex.ReadPixels(new Rect(0, 0, view.width, view.height), 0, 0);
			tex.Apply();
			RenderTexture.active = null;
			capturedTex = tex;
		}

		/// <summary>
		/// Drops the reference once the texture is applied, so the next capture is waited for.
		/// </summary>
		public void DeleteTexture(){
			capturedTex = null;
		}
	}
}
