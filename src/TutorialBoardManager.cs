/*
 * Runs a scripted tutorial as a step machine over TutorialStep, where InitializeCurrentStep sets
 * the prompt text, which counters are visible and a fixed block layout for the current step.
 * Player input arrives through BlocksWereSliced (an override of the board manager's hook),
 * NextButtonPressed and fireArrowsPressed. Each of these either advances at once or starts a
 * countdown in nextStepWaitSeconds. Update ticks that countdown and, when it drops below zero,
 * increments currentStep and initializes it. A failed attempt first lowers currentStep by one, so
 * the same increment reloads the step, and fireRestoreCount lets that retry undo any fire gained
 * or lost.
 */
using UnityEngine;
using System.Collections.Generic;

// TutorialBoardManager is a class that extends GameBoardManager
// in order to produce a personalized experience for the player.
// 
// For example, In a normal GameBoardManager, every sliceBlocks
// produces random blocks in return. However, in the tutorial,
// the same exact blocks should appear to help show the user
// how to play.
//
// Also, additional code allows the TutorialBoardManger to
// render prompt messages to the user on different parts of the screen.
//
// NOTE: this class was added toward the end. As a result, it makes 
// heavy use of awful hardcoded values.

public class TutorialBoardManager : GameBoardManager {

	/// <summary>
	/// Default countdown in seconds used by doGenericConfirmStep and doGenericRedoStep unless a
	/// positive altWaitTime is passed.
	/// </summary>
	private const float defaultWaitSecondsLong = 2.0f;
	private const float defaultWaitSecondsMedium = 1.0f;
	private const float defaultWaitSecondsShort = 0.5f;

	public TextMesh bodyText;
	public TextMesh titleText;
	public GameBoard gameBoard;

	public TextMesh flameCounter;
	public TextMesh bearCounter;
	public TextMesh spearCounter;

	public Lifebar heartBar;
	public GameObject reticle;

	// Current step in tutorial
	TutorialStep currentStep;
	/// <summary>
	/// Above zero means a step change is pending and slices are ignored; exactly zero means the
	/// step is waiting for input, which fireArrowsPressed checks for.
	/// </summary>
	float nextStepWaitSeconds;

	// Initialized to fire properties
	int fireCount;
	/// <summary>
	/// Snapshot of fireCount taken whenever a step starts, copied back by doGenericRedoStep.
	/// </summary>
	int fireRestoreCount;
	int bearCount;

	/// <summary>
	/// currentStep starts at its enum default, Intro, so the first prompt comes from here with
	/// every counter hidden.
	/// </summary>
	void Start () {

		hideAll();

		InitializeCurrentStep();
	}

	void Update () {

		// Update the counters in the main body
		if (flameCounter.gameObject.activeInHierarchy) {
			// The counters are rewritten every frame from the fields, so changing fireCount or
			// bearCount elsewhere is enough to update the display.
			flameCounter.text = "" + fireCount;
		}
		if (bearCounter.gameObject.activeInHierarchy) {
			bearCounter.text = "" + bearCount;
		}

		// Initialize next step
		if (nextStepWaitSeconds > 0) {
			// When the countdown drops below zero, it is clamped to 0 so this branch goes idle and
			// the step advances only once.
			nextStepWaitSeconds -= Time.deltaTime;
			if (nextStepWaitSeconds < 0) {
				nextStepWaitSeconds = 0;
				// After a redo this lands back on the step that failed, because doGenericRedoStep
				// already lowered it by one.
				currentStep = currentStep+1;
				InitializeCurrentStep();
			}
		}
	}

	void hideAll() {
		flameCounter.gameObject.SetActive (false);
		bearCounter.gameObject.SetActive (false);
		spearCounter.gameObject.SetActive (false);
		heartBar.gameObject.SetActive (false);
		reticle.gameObject.SetActive (false);
	}

	void InitializeCurrentStep() {

		// The fire restore count is used to bring back fire
		// to the tutorial state before the last sliceBlocks call
		fireRestoreCount = fireCount;

		if (currentStep == TutorialStep.Intro) {
			titleText.text = "Prologue";
			bodyText.text = "In this wilderness, I cannot";
			bodyText.text += "\nsurvive without fire.";
			bodyText.text += "\n(Tap to continue)";
		}

		if (currentStep == TutorialStep.SwipeFire) {
			titleText.text = string.Empty;
			bodyText.text = "I gather fire by swiping 3 flames";
			bodyText.text += "\nin a line.";
			bodyText.text += "\n(Swipe the 3 flames below)";
			List<int> blockValues = new List<int>{0,0,0};
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.WeGatherFire) {
			bodyText.text = string.Empty;
			bodyText.text += "I must gather fire to stay warm.";
			bodyText.text += "\n(Swipe the 3 flames)";
			flameCounter.gameObject.SetActive(true);
			flameCounter.text = "0";
			fireCount = 0;
			// Type 0 is the flame type that BlocksWereSliced counts as fire, 3 is counted as bears
			// and 1 restores health.
			List<int> blockValues = new List<int>{0,2,2,2,0,2,2,2,0};
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.FlameCounterIncreases) {
			bodyText.text = "Each time I gather flames, my";
			bodyText.text += "\nfire counter increases by 5.";
			bodyText.text += "\nAll other swipes decrease it by 1.";
			bodyText.text += "\n(Tap to continue)";
			gameBoard.ClearBoard(-1);
		}

		if (currentStep == TutorialStep.GatherUnreachableFire) {
			bodyText.text = "I can only swipe the bottom 3 rows.";
			bodyText.text += "\nI must clear other items first to";
			bodyText.text += "\ngather more fire.";
			reticle.gameObject.SetActive(true);
			// Twelve values, where most steps use nine, with the three flames last in the list.
			List<int> blockValues = new List<int>{2,2,2,2,2,2,2,2,2,0,0,0};
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.IfFireReaches0) {
			bodyText.text = "If my fire counter reaches 0";
			bodyText.text += "\nI will freeze to death.";
			bodyText.text += "\n(Tap to continue)";
			gameBoard.ClearBoard(-1);
		}

		if (currentStep == TutorialStep.WeHuntBears) {
			bodyText.text = "I come here to hunt bears.";
			bodyText.text += "\nCapture the bear and then gather";
			bodyText.text += "\nthe fire.";
			bearCounter.gameObject.SetActive(true);
			bearCounter.text = "0";
			bearCount = 0;
			List<int> blockValues = new List<int>{2,2,3,2,3,2,3,2,2,0,0,0};
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.BearsHuntUs) {
			bodyText.text = "However, if I have to swipe a";
			bodyText.text += "\nline with only 1 or 2 bears, they";
			bodyText.text += "\nattack me.";
			bodyText.text += "\n(Swipe any line)";
			List<int> blockValues = new List<int>{3,2,3,2,2,3,3,3,2};
			heartBar.gameObject.SetActive (true);
			heartBar.SetHealthMax();
			heartBar.SubtractHealth(1); // tease user with less health before finishing tutorial
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.ZeroHeartsDies) {
			bodyText.text = "I will die if I lose all";
			bodyText.text += "\nmy hearts.";
			bodyText.text += "\n(Tap to continue)";
			gameBoard.ClearBoard(-1);
		}

		if (currentStep == TutorialStep.CollectAcorns) {
			bodyText.text = "I gather acorns to restore";
			bodyText.text += "\nmy full health.";
			List<int> blockValues = new List<int>{3,0,1,2,3,1,0,2,1};
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.CollectSpears) {
			bodyText.text = "I can collect all visible bears";
			bodyText.text += "\nwhenever I've gathered enough arrows.";
			bodyText.text += "\n(Tap on the arrow to fire)";
			spearCounter.gameObject.SetActive(true);
			spearCounter.text = "FIRE";
			heartBar.SetHealthMax();
			List<int> blockValues = new List<int>{3,0,3,0,1,3,3,3,0};
			gameBoard.LoadBlocks (blockValues);
		}

		if (currentStep == TutorialStep.PreExit) {
			bodyText.text = "I finally feel ready for this.";
			bodyText.text += "\nI set off into the wild.";
			bodyText.text += "\n(Tap to continue)";
			hideAll();
			gameBoard.ClearBoard(-1);
		}

		if (currentStep == TutorialStep.Exit) {
			// Application.LoadLevel loads by name, so this string must match a scene included in
			// the build.
			Application.LoadLevel("Start Scene");
		}
	}

	public void fireArrowsPressed() {
		// Requiring a countdown of exactly zero ignores taps while a previous confirm is still
		// pending.
		if (nextStepWaitSeconds == 0 && currentStep == TutorialStep.CollectSpears) {
			// Passes 3, the same value BlocksWereSliced treats as a bear.
			gameBoard.ClearBoard(3);
			spearCounter.text = "0/3";
			doGenericConfirmStep("Well done.");
		}
	}

	public void NextButtonPressed() {

		// Speed up next ret if user taps next button.
		if (nextStepWaitSeconds > 0) { 
			// Set slightly above zero rather than to zero so Update's countdown branch still fires
			// on the next frame and advances the step.
			nextStepWaitSeconds = 0.001f;
		}

		if (currentStep == TutorialStep.Intro || 
			currentStep == TutorialStep.FlameCounterIncreases || 
			currentStep == TutorialStep.PreExit ||
			currentStep == TutorialStep.IfFireReaches0 ||
			currentStep == TutorialStep.ZeroHeartsDies) {
			// Clearing the countdown here keeps Update from advancing a second time after this
			// immediate advance.
			nextStepWaitSeconds = 0;
			currentStep = currentStep + 1;
			InitializeCurrentStep();
		}
	}

	override public void BlocksWereSliced(int b1type, int b2type, int b3type) {
		// If we're waiting, ignore user inputs
		if (nextStepWaitSeconds > 0) {
			// Returning before the fire decrement means swipes during a pause cost nothing.
			return;
		}

		// Decrease fire by 1 each pass (minimum 0)
		fireCount--;
		// Every counted slice costs 1 fire first; step bonuses below add to it, e.g. fire 5 with a
		// flame line in WeHuntBears becomes 4 and then 10, a net gain of 5.
		if (fireCount < 0) fireCount = 0;

		// These are separate ifs, so their order matters: a redo lowers currentStep mid-method,
		// and each lowered step belongs to a branch that was already passed (WeGatherFire's redo
		// yields SwipeFire, for example).
		if (currentStep == TutorialStep.SwipeFire) {
			doGenericConfirmStep("Good.");
		}
		if (currentStep == TutorialStep.BearsHuntUs) {
			heartBar.SubtractHealth(1);
			// Any slice in this step counts as a bear attack, whatever the block types.
			doGenericConfirmStep("Ouch.", 2);
		}
		if (currentStep == TutorialStep.CollectAcorns) {
			if (b1type == 1 && b2type == 1 && b3type == 1) {
				doGenericConfirmStep("Good job.", 2);
				heartBar.SetHealthMax();
			} else {
				doGenericRedoStep ("Try again. I must swipe 3 in a row\n to gather an item.", 3);
			}
		}
		if (currentStep == TutorialStep.WeHuntBears) {
			if (b1type == 3 && b2type == 3 && b3type == 3) {
				bearCount++;
			}
			if (b1type == 0 && b2type == 0 && b3type == 0) {
				fireCount += 6;
			}
			// Success needs every flame and bear gone; leaving 1 or 2 of either triggers a redo.
			// With 0 or at least 3 of both, no countdown starts and the player keeps swiping.
			if (gameBoard.countBlocksOfType(0) == 0 && gameBoard.countBlocksOfType(3) == 0) {
				doGenericConfirmStep("Good, I have a chance at survival.", 3);
			} else if ((gameBoard.countBlocksOfType(0) > 0 && gameBoard.countBlocksOfType(0) < 3) ||
				(gameBoard.countBlocksOfType(3) > 0 && gameBoard.countBlocksOfType(3) < 3)) {
				doGenericRedoStep ("Try again. I must swipe 3 in a row\n to gather an item.", 3);
			}
		}
		if (currentStep == TutorialStep.WeGatherFire) {
			if (b1type == 0 && b2type == 0 && b3type == 0) {
				// Fire is set outright to 5, overriding the decrement above.
				fireCount = 5;
				doGenericConfirmStep("Well done.");
			} else {
				doGenericRedoStep("Try again.");
			}
		}
		if (currentStep == TutorialStep.GatherUnreachableFire) {
			if (b1type == 0 && b2type == 0 && b3type == 0) {
				fireCount += 6;
				doGenericConfirmStep("Well done.");
			} else if (gameBoard.countBlocksOfType(0) < 3){
				doGenericRedoStep("Try again.");
			}
		}
		if (currentStep == TutorialStep.CollectSpears) {
			// Any swipe in this step fails and reloads it after 4 seconds.
			doGenericRedoStep("Don't swipe. Tap the spear icon\nto collect all bears with your\narrows.", 4);
		}
	}

	/// <summary>
	/// An empty newText keeps the current body text, and a non-positive altWaitTime means the
	/// 2-second default; Update then advances when the countdown ends.
	/// </summary>
	private void doGenericConfirmStep(string newText = "", float altWaitTime = -1) {
		if (newText != string.Empty) {
			bodyText.text = newText;
		}
		nextStepWaitSeconds = defaultWaitSecondsLong;
		if (altWaitTime > 0) {
			nextStepWaitSeconds = altWaitTime;
		}
	}

	private void doGenericRedoStep(string newText = "", float altWaitTime = -1) {
		// Restore fire to default
		fireCount = fireRestoreCount;
		if (newText != string.Empty) {
			bodyText.text = newText;
		}
		nextStepWaitSeconds = defaultWaitSecondsLong;
		if (altWaitTime > 0) {
			nextStepWaitSeconds = altWaitTime;
		}
		// Lowering the step lets Update's increment reload the same step, e.g. WeGatherFire drops
		// to SwipeFire and is reinitialized with its blocks after 2 seconds.
		currentStep = currentStep - 1;
	}
}
