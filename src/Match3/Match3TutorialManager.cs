/*
 * Runs a level's tutorials one after another and gates player input while one is active. Init
 * builds an ITutorial for each TutorialModel through TutorialFactory and wires it to the shared UI
 * controllers, with OnTutorialComplete as its callback. StartTutorials must be called afterwards
 * to begin the first tutorial and disable hints. Input checks and gameplay events go to
 * activeTutorial. When a tutorial completes it is removed and the next one starts once
 * AnimationTracker reports no running animations. After the last one, hints return, the
 * controllers are hidden and any selected boosters are activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Match3 {
	public class Match3TutorialManager: MonoBehaviour {
		[Inject]
		private TutorialManager tutorialManager;

		public static Match3TutorialManager Instance;
		/// <summary>
		/// Pending tutorials, with index 0 the one running or next to run. A tutorial leaves the
		/// list only when it completes.
		/// </summary>
		private List<ITutorial> tutorials = new List<ITutorial>();
		/// <summary>
		/// Starts as a NullTutorial and is set back to one after the last tutorial, so the
		/// forwarding methods always have an object to call.
		/// </summary>
		private ITutorial activeTutorial = new NullTutorial();

		public Transform tutorialUIRoot;
		public TutorialFadeController tutorialFadeController;
		public TutorialArrowController tutorialArrowController;
		public TutorialBubbleController tutorialBubbleController;
		public TutorialSwapHandController tutorialSwapHandController;
		public TutorialDoubleClickHandController tutorialDoubleClickHandController;

		private void Awake() {
			Instance = this;
		}

		public void Init(LevelModel levelModel) {
			// Visuals and the old list are cleared first, so calling Init again for a new level
			// keeps no earlier tutorials.
			Clear();
			tutorials.Clear();
			foreach (TutorialModel tutorialModel in levelModel.tutorials) {
				ITutorial tutorial = TutorialFactory.Create(tutorialModel, tutorialManager);
				tutorial.Prepare(tutorialFadeController, tutorialArrowController, tutorialBubbleController, tutorialSwapHandController, tutorialDoubleClickHandController,
					OnTutorialComplete);
				tutorials.Add(tutorial);
			}

			// With no tutorials, every controller object is hidden for the level. Otherwise they
			// are shown again in StartTutorials.
			tutorialFadeController.gameObject.SetActive(HasTutorial());
			tutorialArrowController.gameObject.SetActive(HasTutorial());
			tutorialBubbleController.gameObject.SetActive(HasTutorial());
			tutorialSwapHandController.gameObject.SetActive(HasTutorial());
			tutorialDoubleClickHandController.gameObject.SetActive(HasTutorial());
		}

		public bool HasTutorial() {
			return tutorials.Count > 0;
		}

		public bool IsDoubleClickActionAllowed(SquarePosition position) {
			return activeTutorial.IsDoubleClickActionAllowed(position);
		}

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB) {
			return activeTutorial.IsSwapActionAllowed(positionA, positionB);
		}

		public bool IsBoosterSelectionAllowed() {
			return activeTutorial.IsBoosterSelectionAllowed();
		}

		public bool IsClickActionAllowed(SquarePosition position) {
			return activeTutorial.IsClickActionAllowed(position);
		}

		public void StartTutorials() {
			if (HasTutorial()) {
				tutorialFadeController.gameObject.SetActive(true);
				tutorialArrowController.gameObject.SetActive(true);
				tutorialBubbleController.gameObject.SetActive(true);
				tutorialSwapHandController.gameObject.SetActive(true);
				tutorialDoubleClickHandController.gameObject.SetActive(true);
				// Hints stay off for the whole run and come back only in OnTutorialComplete after
				// the list empties.
				HintManager.Instance.DisableHints();
				StartTutorial(tutorials[0]);
			}
		}

		private void StartTutorial(ITutorial tutorial) {
			activeTutorial = tutorial;
			activeTutorial.Start();
		}

		public void OnTutorialComplete() {
			// The finished tutorial is removed by reference, and Clear wipes its visuals before
			// anything else is shown.
			tutorials.Remove(activeTutorial);
			Clear();

			if (tutorials.Count > 0) {
				// The next tutorial waits for board animations to finish, for example cascades
				// started by the completing move.
				StartCoroutine(WaitAndShowTutorial(tutorials[0]));
			} else {
				activeTutorial = new NullTutorial();
				HintManager.Instance.EnableHints();
				// Hiding is delayed 0.15s through a coroutine and does not block the rest of this
				// method.
				StartCoroutine(ClearTutorialControllers());

				// Boosters selected during the tutorial are activated only after the board
				// settles. Their callback unlocks user actions.
				if (BoosterManager.Instance.IsAnyBoosterSelected()) {
					StartCoroutine(WaitAndActivateBoosters());
				}
			}
		}

		private IEnumerator ClearTutorialControllers() {
			yield return new WaitForSeconds(0.15f);
			tutorialFadeController.gameObject.SetActive(false);
			tutorialArrowController.gameObject.SetActive(false);
			tutorialBubbleController.gameObject.SetActive(false);
			tutorialSwapHandController.gameObject.SetActive(false);
			tutorialDoubleClickHandController.gameObject.SetActive(false);
		}

		private IEnumerator WaitAndActivateBoosters() {
			// Polls every 0.25s until no animation is registered, then waits another 0.5s before
			// activating.
			while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
				yield return new WaitForSeconds(0.25f);
			}

			yield return new WaitForSeconds(0.5f);
			BoosterManager.Instance.ActivateBoosters(() => StateManager.Instance.UnlockUserActions());
		}

		private IEnumerator WaitAndShowTutorial(ITutorial tutorial) {
			while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() > 0) {
				yield return new WaitForSeconds(0.25f);
			}

			StartTutorial(tutorial);
		}

		// region ITutorial triggers

		public void SendBoardSwapAction() {
			// Gameplay events are forwarded so the active tutorial can advance. When no tutorial
			// runs, they reach the NullTutorial.
			activeTutorial.OnBoardSwapAction();
		}

		public void SendBoardClickAction() {
			activeTutorial.OnBoardClickAction();
		}

		public void SendBoardDoubleClickAction() {
			activeTutorial.OnBoardDoubleClickAction();
		}

		public void SendHammerSelectionAction() {
			activeTutorial.OnHammerSelectionAction();
		}

		public void SendRainbowHammerSelectionAction() {
			activeTutorial.OnRainbowHammerSelectionAction();
		}

		// endregion

		public void Clear() {
			// Called from Init and between tutorials, so each controller's visuals are reset
			// before the next tutorial starts.
			tutorialFadeController.Clear();
			tutorialArrowController.Clear();
			tutorialBubbleController.Clear();
			tutorialSwapHandController.Clear();
			tutorialDoubleClickHandController.Clear();
		}
	}
}
