/*
 * Runs the title screen. On start it clears active blocks, picks morning or evening music by the
 * clock hour, resets game data and can spawn wandering characters. Update drives a small step
 * machine in which a requested nextStep is applied at the top of a frame: fade in, then idle
 * waiting for menu input, then fade out and load a scene. The public Load sets the FADE step and
 * the scene name, so the scene loads only once that fade ends. Each stroll coroutine runs without
 * end and keeps its character inside the limitDis circle.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Title
{
	public class Root : MonoBehaviour
	{
		/// <summary>
		/// Steps change only through nextStep, which Update applies at the start of a frame,
		/// resetting stepTimer and running that step's one-time entry action.
		/// </summary>
		private enum STEP
		{
			NONE = -1,

			START_FADE,

			IDLE,

			FADE,

			NUM
		}

		[SerializeField]
		private bool isStroll = true;

		[SerializeField]
		private Chara[] charas;

		private STEP step = STEP.NONE;
		private STEP nextStep = STEP.NONE;
		private float stepTimer = 0;

		private string sceneName = string.Empty;

		private CreateObjectPool createPool;

		[SerializeField]
		private MenuButton menu;

		/// <summary>
		/// Radius used both to scatter spawned characters and to hold strolling ones inside the
		/// circle.
		/// </summary>
		private float limitDis = 10.0f;

		void Start()
		{
			ResetBlock();

			var h = (float)System.DateTime.Now.Hour;
			// Only hours 6 through 10 count as morning; at 5:59 the hour is 5, which fails the
			// strict check and selects the evening track.
			if(5.0f < h && h < 11.0f)
			{
				// Checking the previous key lets a track that is already playing carry on without
				// restarting.
				if(AudioManager.Instance.preBgmKey != "TitleMorning")
				{
					AudioManager.Instance.StopBGM(0.0f);
					AudioManager.Instance.PlayBGM("TitleMorning", 0.3f, 0.3f);
				}
			}
			else
			{
				if(AudioManager.Instance.preBgmKey != "TitleDinner")
				{
					AudioManager.Instance.StopBGM(0.0f);
					AudioManager.Instance.PlayBGM("TitleDinner", 0.3f, 0.3f);
				}
			}

			Data.player.GameReset();
			Data.levelStage.SetStages("none", new Endless.STAGE[] { new Endless.STAGE() });
			
			nextStep = STEP.START_FADE;

			createPool = GetComponent<CreateObjectPool>();

			if(isStroll)
			{
				foreach(var c in charas)
				{
					for(int i = 0; i < c.count; ++i)
					{
						var obj = (GameObject)Instantiate(c.obj);
						// Random angle about the up axis times a random distance of 0 to limitDis
						// scatters each character inside a circle whose radius matches limitDis.
						var pos = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.forward;
						var dis = Random.Range(0.0f, limitDis);
						obj.transform.position = pos * dis;

						StartCoroutine(StartStroll(obj.transform));
					}
				}
			}
		}
		
		void Update()
		{
			if(Data.key.GetKeyDown(KeyData.KEY.RESET))
			{
				Exit();
			}

			stepTimer += Time.deltaTime;

			// Entry actions run once per change of step; the checks below run every frame,
			// including the frame of the change.
			if(nextStep != STEP.NONE)
			{
				step = nextStep;
				nextStep = STEP.NONE;
				stepTimer = 0.0f;

				switch(step)
				{
					case STEP.START_FADE:
					{
						// Arriving from these scenes fades in from white over 0.5 s; any other
						// scene fades in from black over 0.3 s.
						switch(Data.scene.preLevelName)
						{
							case "TitleAnimation":
							case "Story":
							{
								Data.fade.FadeStart(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), 0.5f);
								break;
							}
							default:
							{
								Data.fade.FadeStart(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), 0.3f);
								break;
							}
						}
						break;
					}
					case STEP.IDLE:
					{
						break;
					}
					case STEP.FADE:
					{
						Data.fade.FadeStart(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), 0.3f);
						break;
					}
				}
			}

			switch(step)
			{
				case STEP.START_FADE:
				{
					if(!Data.fade.isFading)
					{
						nextStep = STEP.IDLE;
					}
					break;
				}
				case STEP.IDLE:
				{
					if(Data.key.GetKeyDown(KeyData.KEY.MIX))
					{
						menu.OnStart();
					}
					break;
				}
				case STEP.FADE:
				{
					// Waits for the fade-out started on entry before switching scenes.
					if(!Data.fade.isFading)
					{
						Application.LoadLevel(this.sceneName);
					}
					break;
				}
			}
		}

		public void Load(string name)
		{
			nextStep = STEP.FADE;
			sceneName = name;

			AudioManager.Instance.PlaySE("choice");

			// createPool is null when no CreateObjectPool component is on this object.
			if (createPool != null)
			{
				createPool.Release();
			}

			switch (sceneName)
			{
				case "Endless":
                    Data.player.GameReset();
                    break;
			}
		}

		public void Exit()
		{
			Application.Quit();
		}

		[System.Serializable]
		private class Chara
		{
			public GameObject obj;
			public int count;

			public Chara(GameObject obj, int count)
			{
				this.obj = obj;
				this.count = count;
			}
		}

		private void ResetBlock()
		{
			// Every object tagged "Block" is read as a Puzzle.Block, and only the active ones are
			// destroyed.
			var blocks = from x in GameObject.FindGameObjectsWithTag("Block") select x.GetComponent<Puzzle.Block>();

			foreach(var b in blocks)
			{
				if(b.gameObject.activeSelf)
				{
					b.Destroy();
				}
			}
		}

		private IEnumerator StartStroll(Transform obj)
		{
			yield return null;

			var anim = obj.GetComponentInChildren<Animator>();

			if(anim != null)
			{
				anim.SetBool("Show", true);
			}

			while(true)
			{
				var time = Random.Range(0.5f, 3.0f);
				var direction = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.forward;
				var speed = Random.Range(0.3f, 1.0f);
				var timer = 0.0f;

				// Looking at the point behind the object turns its forward axis against direction,
				// the reverse of its travel.
				obj.LookAt(obj.position - direction);

				if(anim != null)
				{
					anim.speed = Random.Range(0.5f, 2.0f);
				}
				
				while(timer < time)
				{
					timer += Time.deltaTime;
					obj.position += direction * speed * Time.deltaTime;

					// Past the radius, the position is rescaled back onto the circle and the leg
					// ends early, so a new random direction is drawn. For example, a distance of
					// 10.2 becomes 10.
					if(obj.position.sqrMagnitude >= limitDis * limitDis)
					{
						var pos = obj.position;
						pos = pos.normalized * limitDis;

						obj.position = pos;

						break;
					}
					yield return null;
				}
			}
		}
	}
}
