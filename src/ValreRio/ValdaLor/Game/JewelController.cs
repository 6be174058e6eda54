/*
 * Shows one randomly chosen jewel that bobs and spins while the game runs and is collected when an
 * object tagged PhysicsKart enters its trigger. Awake picks the jewel, records its start scale and
 * position, and subscribes to AppData game events that start and stop the looping tweens. On
 * collection, a short scale tween plays, then the object hides and AppData dispatches the jewel
 * collision. HandleOnDestroyActiveGame stops the tweens and drops the event subscriptions.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using K=Altetia;
using ValreRio.ValdaLor.Data;

namespace ValreRio.ValdaLor.Game
{
	public class JewelController : MonoBehaviour 
	{
		[SerializeField]
		private GameObject[] jewels;

		private GameObject activeJewel;
		private Vector3 initialScale;
		private Vector3 initialJewelPosition;

		public void Awake()
		{
			// The seed is the millisecond of the current time, 0 to 999; Next's upper bound is
			// exclusive, so the index runs from 0 to Length − 1.
			System.Random rand = new System.Random(DateTime.Now.Millisecond);
			activeJewel = jewels[rand.Next(0, jewels.Length)];
			activeJewel.gameObject.SetActive(true);

			initialScale = transform.localScale;
			initialJewelPosition = activeJewel.transform.localPosition;

			AppData.OnGameEnabled += HandleOnGameEnabled;
			AppData.OnGameDisabled += HandleOnGameDisabled;
			AppData.OnDestroyActiveGame += HandleOnDestroyActiveGame;

			StartAnimation();
		}


		public void OnCollisionEnter(Collision collision)
		{
			
		}

		public void OnTriggerEnter(Collider c)
		{
			if(c.gameObject.tag.Equals("PhysicsKart"))
			{
				StopAnimation();

				MusicLibrary.instance.PlayJewelSFX();

				// Over 0.4 s the scale eases to Vector3.one with an overshoot; when it completes,
				// the start scale is restored for later reuse, the object is hidden and the
				// collision is dispatched.
				HOTween.To(transform, 0.4f, new TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(EaseType.EaseOutBack)
					.OnComplete((() =>
					{
						transform.localScale = initialScale;
						transform.gameObject.SetActive(false);
						AppData.DispatchJewelCollision();
					})));
			}
		}

		private void HandleOnGameEnabled()
		{
			StartAnimation();
		}

		private void HandleOnGameDisabled()
		{
			StopAnimation();
		}

		private void HandleOnDestroyActiveGame()
		{
			StopAnimation();

			AppData.OnGameEnabled -= HandleOnGameEnabled;
			AppData.OnGameDisabled -= HandleOnGameDisabled;
			AppData.OnDestroyActiveGame -= HandleOnDestroyActiveGame;
		}

		private void StopAnimation()
		{
			// Kills the tweens on both the holder and the jewel, covering the scale tween and both
			// looping tweens.
			HOTween.Kill(transform);
			HOTween.Kill(activeJewel.transform);
		}

		public void StartAnimation()
		{
			// A yoyo loop moves the jewel to 0.05 forward on z of its first position and back, so a
			// bob cut short by StopAnimation does not push the next one further. Random durations
			// and delays keep several jewels out of sync.
			HOTween.To(activeJewel.transform, UnityEngine.Random.Range(6f, 24f), new TweenParms()
				.Prop("localPosition", new Vector3(initialJewelPosition.x, initialJewelPosition.y, initialJewelPosition.z+0.05f))
				.Loops(int.MaxValue, LoopType.Yoyo)
				.Delay(UnityEngine.Random.Range(0f, 1.5f)));

			// The true flag makes the rotation relative, so each loop adds a full 360° turn around
			// y.
			HOTween.To(activeJewel.transform, UnityEngine.Random.Range(6f, 12f), new TweenParms()
				.Prop("rotation", new Vector3(0, 360, 0), true)
				.Loops(int.MaxValue)
				.Delay(0.4f));
		}

	}
}
