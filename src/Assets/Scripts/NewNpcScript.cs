/*
 * Runs a gallery visitor as a per-frame state machine on its NavMeshAgent. GoToRoom picks a random
 * room and clears the target painting, and GoToPainting picks a painting there and walks until
 * within one unit of it. lookAtPainting times the viewing, may buy a print partway through, then
 * rolls the next action. LeaveGallery walks away and destroys the visitor once it is far enough
 * from the gallery centre.
 */
using UnityEngine;

namespace Assets.Scripts{
	class NewNpcScript : MonoBehaviour {
		public float dissapearDistance = 32f;

		[Header("Chances")]
		public int chanceToLeave = 9;
		public int chanceGoToNewRoom = 35;
		public int chanceToBuyPainting = 20;

		[Header("Times")]
		public float minLookAtTime = 3f;
		public float maxLookAtTime = 12f;
		public float timeToDevelopReaction = 1.75f;

		[Header("References")]
		public Transform holdPrintPos;

		/// <summary>
		/// Time.time when viewing began; the look duration and the reaction delay are both measured
		/// from it.
		/// </summary>
		float startedLookingTime;
		float timeToLookAtPainting;

		PaintObject destPaintObj;

		GalleryScript.Room curRoom;
		NpcState npcState;

		bool hasPrint;

		bool responseDeveloped;

		private enum NpcState{
			GoToRoom,
			GoToPainting,
			lookAtPainting,
			LeaveGallery
		}

		NavMeshAgent agent;

		void Start ()
		{
			agent = GetComponent<NavMeshAgent>();
			timeToLookAtPainting = Random.Range(minLookAtTime, maxLookAtTime);
		}

		void DevelopResponse(PaintObject responseTo){
			responseDeveloped = true;

			if(Utils.ChanceOf(chanceToBuyPainting)){
				Debug.Log("buying print of:"+responseTo.name);
				GameObject printClone = GameController.Instance.gallery.GetPrintOf(responseTo);

				EquipPrint(printClone);
				SetToLeave();
			}
		}

		void EquipPrint(GameObject print){
			print.transform.parent = holdPrintPos.transform;
			print.transform.localPosition = Vector3.zero;

			hasPrint = true;
		}

		void SetNewRandomAction(){
			NpcState setNpcState = NpcState.LeaveGallery;

			int ranInt = Random.Range(0, 100);

			// With the defaults (9 and 35), rolls 0–9 leave, 10–43 change room and 44–99 pick a
			// new painting.
			if(ranInt <= chanceToLeave){
				SetToLeave();
			}
			else if(ranInt > chanceToLeave && ranInt < chanceToLeave+chanceGoToNewRoom){
				setNpcState = NpcState.GoToRoom;
			}
			else{
				destPaintObj = null;
				setNpcState = NpcState.GoToPainting;

				timeToLookAtPainting = Random.Range(minLookAtTime, maxLookAtTime);
			}

			Debug.Log("Decided to:"+setNpcState);
			npcState = setNpcState;
		}

		float distToDest(){
			Vector3 ourPos = transform.position;
			Vector3 dest = agent.destination;
			// Heights are ignored so a height gap between the agent and the look-at spot cannot
			// keep it from counting as arrived.
			ourPos.y = 0f;
			dest.y = 0f;

			return Vector3.Distance(ourPos, dest);
		}

		
		void SetToLeave(){
			npcState = NpcState.LeaveGallery;
			
			// The 1.2 factor asks for a point past dissapearDistance, the radius that LeaveGallery
			// tests.
			agent.SetDestination(GameController.Instance.gallery.GetRandomPosXDistFromCenter(dissapearDistance*1.2f));
		}

		void Update ()
		{
			switch(npcState){
				case NpcState.GoToRoom:
					curRoom = GameController.Instance.gallery.GetRandomRoom();
					// Clearing the painting makes GoToPainting choose one in the new room.
					destPaintObj = null;
					npcState = NpcState.GoToPainting;

					break;


				case NpcState.GoToPainting:
					if(!destPaintObj){//No destPaint
						destPaintObj = GameController.Instance.gallery.GetRandomPaintingInRoom(curRoom);
						agent.SetDestination(destPaintObj.lookAtSpot.position);
					}
					else{
						if(distToDest()<1f){//Close Enough
							npcState = NpcState.lookAtPainting;
							startedLookingTime = Time.time;
							// Reset for each painting, so a reaction can form again at the next
							// one.
							responseDeveloped = false;
						}
					}


					break;


				case NpcState.lookAtPainting:
					if(destPaintObj.textureHasChanged){
						if(Time.time > startedLookingTime + timeToLookAtPainting){//We're done looking
							SetNewRandomAction();
						}

						// The default minimum look time of 3s exceeds the 1.75s reaction delay, so
						// the reaction normally comes before viewing ends.
						if(!responseDeveloped && Time.time > startedLookingTime + timeToDevelopReaction){//Time to develop our response to the painting
							DevelopResponse(destPaintObj);
						}
					}
					else{//Developer didnt bother to put a painting on this quad
						SetNewRandomAction();
					}


					break;


				case NpcState.LeaveGallery:
					if(Vector3.Distance(transform.position, GameController.Instance.gallery.centerPoint.position) >= dissapearDistance){
						// The spawner's count is lowered before destruction so it stays in step
						// with the living visitors.
						GameController.Instance.npcSpawner.SubtractOneFromCurNpcCount();
						Destroy(gameObject);
					}


					break;
					
			}
		}
	}
}
