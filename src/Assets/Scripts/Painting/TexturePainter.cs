/*
 * Paints onto a mesh by placing brush objects as children of brushContainer, which canvasCam
 * renders into its targetTexture, and that texture is shown on the painted object while drawing.
 * Raycast hits become UV positions for new brushes. After maxBrushes brushes, or when another
 * object is chosen, textureGrabber captures the view. Update then assigns that capture to the
 * object, clears the brushes, and only afterwards swaps in the pending object. The saving flag and
 * newObjBeingDrawnOn order these steps across frames.
 */
using UnityEngine;
using Random=UnityEngine.Random;

namespace Assets.Scripts.Painting{
  	public class TexturePainter : MonoBehaviour {
	  	public GameObject canvas;
		public Camera canvasCam;
	  	public GameObject brushContainer;
	  	public float lastSpawnTime {get; private set;}
	  	public PaintObject objBeingDrawnOn {get; private set;}
	   	public GetTextureOfView textureGrabber;
		/// <summary>
		/// Brush count at which DrawBrushAt bakes the brushes into the texture; with the default
		/// 2048, placing the 2048th brush triggers it.
		/// </summary>
		public int maxBrushes = 2048;

		PaintObject newObjBeingDrawnOn;
		bool saving;
		int brushCounter = 0;

		/// <summary>
		/// True only when no capture is in progress and no object is waiting for Update to prepare
		/// it.
		/// </summary>
		public bool readyToDraw{
			get{
				return !saving && newObjBeingDrawnOn == null;
			}
		}

		/// <summary>
		/// Destroy takes effect at the end of the frame, after Update has already assigned the
		/// captured texture.
		/// </summary>
		void ClearAllBrushes(){
			foreach(Transform child in brushContainer.transform){
				GameObject.Destroy(child.gameObject);
			}
			brushCounter = 0;	
		}

		public void DrawBrushAt(Vector3 uvWorldPos, GameObject brush){
			objBeingDrawnOn.MarkTextureAsChanged();
			brush.transform.parent = brushContainer.transform;
			brush.transform.localPosition = uvWorldPos;
			brushCounter++;
			lastSpawnTime = Time.time;

			// Re-selecting the same object saves the brushes into its texture and restores it for
			// drawing, which keeps the brush count bounded. The counter resets here even if
			// SetObjectAsOneBeingDrawnOn ignored the request because a save was running.
			if(brushCounter >= maxBrushes){
				SetObjectAsOneBeingDrawnOn(objBeingDrawnOn);
				brushCounter = 0;
			}
		}
		
		

	  	//Work out where we hit the model in UV tex space
	  	public bool GetUvPosFromRaycastHit(RaycastHit hit, ref Vector3 uvWorldPosition){
		  	//Get the UV coords from the raycast hit collider and texture
		  	MeshCollider meshCollider = objBeingDrawnOn.GetComponent<MeshCollider>();
		  	if(meshCollider == null || meshCollider.sharedMesh == null){
					Debug.Log("Object has no collider and or canvas. Painting will not continue.", objBeingDrawnOn.gameObject);
					return false;
			}

			Vector2 pixelUV = hit.textureCoord;

		    // Example: with orthographicSize 0.5, UV (0.75, 0.25) maps to (0.25, -0.25) in the
		    // brush container's local space, and UV (0.5, 0.5) maps to its centre.
		    uvWorldPosition.x = pixelUV.x - canvasCam.orthographicSize;	//PaintCanvasView Camera orthographicSize should be 1/2 of texture width. center of texture
		    uvWorldPosition.y = pixelUV.y - canvasCam.orthographicSize;
			// Each later brush is offset 0.0033 further along negative z, so the 100th sits at
			// -0.33 and every brush gets its own depth.
			uvWorldPosition.z = brushCounter * -0.0033f;

			

			return true;	//raycasting to uv coordinates successfull
		}

		/// <summary>
		/// Starts an asynchronous capture; while saving is true, Update polls
		/// textureGrabber.capturedTex each frame.
		/// </summary>
		public void SetCurObjToSaveTexture(){
			if(objBeingDrawnOn != null && textureGrabber != null){
				saving = true;
				StartCoroutine(textureGrabber.CaptureViewIntoTexture());
			}
			else{
				Debug.Log("Could not render texture to cur object", this);
			}
		}

		public static void SetTextureOf(GameObject obj, Texture tex){
			obj.GetComponent<Renderer>().material.mainTexture = tex;
		}

		/// <summary>
		/// Only records the request, and Update switches objects later, after any save has
		/// finished. With no current object there is nothing to save, so the new one is prepared on
		/// the next Update.
		/// </summary>
		public void SetObjectAsOneBeingDrawnOn(PaintObject beingDrawnOn){
			//wait until previous object texture is saved before changing
			if(saving)
				return;

			if(objBeingDrawnOn != null){
				SetCurObjToSaveTexture();
			}
			newObjBeingDrawnOn = beingDrawnOn;
		}

		/// <summary>
		/// Saving takes priority: a pending object is not prepared until the capture has been
		/// applied and the old object's brushes cleared.
		/// </summary>
		void Update(){
			if(saving){
				Texture2D tex = textureGrabber.capturedTex;
				if(tex != null){
					SetTextureOf(objBeingDrawnOn.gameObject, tex);
					ClearAllBrushes();
					textureGrabber.DeleteTexture();
					saving = false;
				}
			}
			else if(newObjBeingDrawnOn != null){
				PrepNewObjForDrawing();
			}
		}

		/// <summary>
		/// The canvas takes the object's current texture as a background for new brushes, and the
		/// object displays canvasCam's render texture so strokes appear on it live.
		/// </summary>
		void PrepNewObjForDrawing(){
			objBeingDrawnOn = newObjBeingDrawnOn;
			Texture objTexture = objBeingDrawnOn.GetComponent<Renderer>().material.mainTexture;
			SetTextureOf(canvas, objTexture);
			SetTextureOf(objBeingDrawnOn.gameObject, canvasCam.targetTexture);
			newObjBeingDrawnOn = null;
		}
	}
}
