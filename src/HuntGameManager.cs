/*
 * Runs one day of a three-column block-swiping hunt. Start restores or initialises the day's stats
 * from PlayerPrefs, builds the columns and saves a snapshot. Input then arrives through SlashFrom
 * or SlashDirection, which remove a line of three blocks, score them in DoScoreForSwipe and refill
 * the columns. Every move costs one move and one fire, and Update blinks low-stat widgets, fades
 * the death graphic and ends the day once moves run out and nothing is collapsing. gameState gates
 * input: once it is outro, swipes, arrows and menu changes are ignored until HandleDeath or
 * EndGame changes the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HuntGameManager : MonoBehaviour {

	bool useCombos;

	public StatDisplay statDisplay;

	/// <summary>
	/// Block type ids, used as indexes for StatDisplay counts and compared with Block.GetBlockType;
	/// DoScoreForSwipe also tests the literal 3 for a bear.
	/// </summary>
	public const int T_FIRE = 0;
	public const int T_ACORN = 1;
	public const int T_ARROW = 2;
	public const int T_BEAR = 3;


	int quiverSize = 1;
	/// <summary>
	/// When capFireBagSize is set, a fire match clamps the count to fireBagSize+1, and the per-move
	/// cost then leaves it at 30.
	/// </summary>
	public static int fireBagSize = 30;
	/// <summary>
	/// Widgets start blinking when fire drops to 5 or less, or health to 1 or less.
	/// </summary>
	int fireFlashAmt = 5;
	int healthFlashAmt = 1;
	int startingFireAmount = 24;
	/// <summary>
	/// A fire match adds 6, or 11 as a combo; with the one fire spent on every move the net gain is
	/// 5 or 10, which is what the story text reports.
	/// </summary>
	int fireUpAmount = 6;
	int fireUpAmountBonus = 11;

	public static bool capFireBagSize = true;

	int movesLeft;
	int comboCount;
	int score;
	int dayCount;
	int gameID;
	Block[] swipeBlocks;
	public BlockColumn blockColumnPrefab;
	BlockColumn[] columns;

	AudioManager audioMan;
	public GameObject gameMenu;
	public GameObject gameMenuButton;
	public BlockSpriteManager spriteManager;

	/// <summary>
	/// Each swipe lowers this by 0.05, so the day overlay is fully gone after 20 swipes.
	/// </summary>
	float dayOverlayAlpha = 1.0f;

	public static float blockHeight = 2.2f;
	public static float blockWidth = 2.2f;

	public TextMesh comboText;
	public TextMesh comboScoreText;
	public TextMesh scoreText;
	public SpriteRenderer storyGraphic;
	public Lifebar lifebar;

	public SpriteRenderer dayBackgroundOverlay;

	public GameState gameState;
	/// <summary>
	/// Seconds the combo labels stay visible; Update clears them when it reaches zero.
	/// </summary>
	float comboTimer = 1.0f;
	/// <summary>
	/// Blink phase timer: objects in flashObjects are shown for 0.75 s and hidden for 0.5 s.
	/// </summary>
	float flashTimer = 0.75f;
	List<GameObject> flashObjects;
	bool flashOn = true;

	Color colorTransparent = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	Color colorOpaque = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	public SpriteRenderer swipeImageDiag;
	public SpriteRenderer swipeImageOrthog;
	const float swipeImageAnimateDuration = 0.05f;
	float swipeImageTimer;
	Vector3 swipeImageOrthogOrig = new Vector3(0,0,0);

	public GameObject deathGraphicHolder;
	public SpriteRenderer bearDeathGraphic;
	public SpriteRenderer fireDeathGraphic;
	SpriteRenderer deathGraphic;
	/// <summary>
	/// Outro countdown, started at 2.5 s; HandleDeath runs when it reaches zero.
	/// </summary>
	float deathGraphicTimer = 1.0f;

	void Start()
	{
		dayCount = PlayerPrefs.GetInt("dayCount", 1);
		statDisplay.SetDayCount(dayCount);

		// Weights grow with the day. On day 3 the first three types get 1+6=7, the fourth gets
		// 1+4.5=5.5 and the fifth stays 0.
		float goodieProb = dayCount*2;
		float badieProb = dayCount*1.5f;

		Block.SetBlockProbabilities(1+goodieProb, 1+goodieProb, 1+goodieProb, 1+badieProb, 0);

		audioMan = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		spriteManager = FindObjectOfType(typeof(BlockSpriteManager)) as BlockSpriteManager;

		HideMenu();

		flashObjects = new List<GameObject>();

		swipeBlocks = new Block[3];

		comboText.text = "";
		comboScoreText.text = "";
		scoreText.text = "" + score;

		statDisplay.SetMoveCount(24);

		gameState = GameState.swipeReady;

		SetStory("");
		storyGraphic.gameObject.SetActive(false);

		deathGraphicHolder.SetActive(false);
		bearDeathGraphic.color = new Color(1.0f,1.0f,1.0f,0.0f);
		fireDeathGraphic.color = new Color(1.0f,1.0f,1.0f,0.0f);
		deathGraphic = bearDeathGraphic;

		// The snapshot is reloaded before the day branch so that the restored dayCount decides it;
		// the flag is cleared so later loads start normally.
		if (PlayerPrefs.GetInt("reloadLastDay", 0) == 1)
		{
			LoadGameState(("lastHuntDayData"));
			PlayerPrefs.SetInt("reloadLastDay", 0);
		}

		if (dayCount > 1)
			InitContinuedDay();
		else
			InitDayZero();

		InitBoard();

		if (swipeImageDiag != null)
			swipeImageDiag.color = colorTransparent;
		if (swipeImageOrthog != null)
		{
			swipeImageOrthogOrig = swipeImageOrthog.transform.localPosition;
			swipeImageOrthog.color = colorTransparent;
		}

		// Add flashing items to the list
		if (lifebar.GetHealth() <= healthFlashAmt)
			AddFlashingObject(lifebar.graphicsHolder);

		// These checks run after initialisation, so they see the loaded or starting values.
		if (statDisplay.GetCount(T_FIRE) <= fireFlashAmt)
			AddFlashingObject(statDisplay.colorBlock0.gameObject);

		// Snapshots the day's starting state under lastHuntDayData, the key LoadGameState reads
		// when a day is replayed.
		SaveGameState();
	}

	void InitDayZero()
	{
		SetStory("The day begins");
		lifebar.SetHealthMax();
		StatDisplay.ResetPrefs();
		statDisplay.SetCount(T_FIRE, startingFireAmount);
		// Each new run takes the next game id and restarts continueCount at 1, which HandleDeath
		// compares with 4.
		gameID = PlayerPrefs.GetInt("huntGameID", 0)+1;
		PlayerPrefs.SetInt("huntGameID", gameID);
		PlayerPrefs.SetInt("continueCount", 1);
	}

	void InitContinuedDay()
	{
		statDisplay.UpdateFromPrefs();
		lifebar.UpdateFromPrefs();
		SetStory("The day begins");
	}

	void Update()
	{
		// The swipe image stays opaque for swipeImageAnimateDuration after animateSwipe, then both
		// images are hidden.
		if (swipeImageTimer > 0.0f)
		{
			swipeImageTimer -= Time.deltaTime;
			if (swipeImageTimer < 0.0f)
			{
				swipeImageTimer = 0.0f;

				if (swipeImageDiag != null)
					swipeImageDiag.color = colorTransparent;
				if (swipeImageOrthog != null)
					swipeImageOrthog.color = colorTransparent;
			}
		}

		if (comboTimer > 0.0f)
		{
			comboTimer -= Time.deltaTime;
			if (comboTimer <= 0.0f)
			{
				comboTimer = 0.0f;
				comboText.text = "";
				comboScoreText.text = "";
			}
		}

		UpdateFlashTimer();
		// During the outro only the death fade runs, so CheckForGameEnd cannot start EndGame
		// again.
		if (gameState == GameState.outro)
			UpdateDeathGraphics();
		else
			CheckForGameEnd();
	}

	void AddFlashingObject(GameObject obj)
	{
		if (!flashObjects.Contains(obj))
			flashObjects.Add(obj);
	}
	
	/// <summary>
	/// Reactivates the object, so removing it in the hidden half of a blink does not leave it
	/// invisible.
	/// </summary>
	void RemoveFlashingObject(GameObject obj)
	{
		flashObjects.Remove(obj);
		obj.SetActive(true);
	}

	void UpdateFlashTimer()
	{
		flashTimer -= Time.deltaTime;
		if (flashTimer <= 0.0f)
		{
			flashOn = !flashOn;
			if (flashOn)
				flashTimer = 0.75f;
			else
				flashTimer = 0.5f;
		}
		UpdateFlashObjects();
	}
	
	void UpdateFlashObjects()
	{
		foreach (GameObject obj in flashObjects)
			obj.SetActive(flashOn);
	}

	// End game outro - bear
	void StartDeathOutroBear()
	{
		gameState = GameState.outro;
		deathGraphicTimer = 2.5f;
		deathGraphicHolder.SetActive(true);

		deathGraphic = bearDeathGraphic;
	}

	// End game outro - fire
	void StartDeathOutroFire()
	{
		gameState = GameState.outro;
		deathGraphicTimer = 2.5f;
		deathGraphicHolder.SetActive(true);

		deathGraphic = fireDeathGraphic;
	}

	void UpdateDeathGraphics()
	{
		deathGraphicTimer -= Time.deltaTime;
		if (deathGraphicTimer < 0.0f)
			deathGraphicTimer = 0.0f;

		// Alpha rises from 0 at 2.5 s to 1 at 1.5 s and keeps climbing, so the graphic is fully
		// shown for the last 1.5 s. Example: a timer of 2.0 gives alpha 0.5.
		float a = 1.0f-(deathGraphicTimer-1.5f);
		deathGraphic.color = new Color(1,1,1,a);

		if (deathGraphicTimer <= 0.0f)
			HandleDeath();
	}

	public void SkipToNextDay()
	{
		StartCoroutine(EndGame());
	}

	void CheckForGameEnd()
	{
		if (statDisplay.movesLeft <= 0)
		{
			RemoveFlashingObject(statDisplay.tMovesLeft.gameObject);

			// The day ends only after every column has finished collapsing; EndGame sets outro at
			// once, so the coroutine is started only once.
			bool haveCollapsing = false;
			
			foreach(BlockColumn col in columns)
			{
				if (col.collapsing)
					haveCollapsing = true;
			}
			
			if (!haveCollapsing)
				StartCoroutine(EndGame());
		}
	}

	void InitBoard()
	{
		// Columns 0, 1 and 2 sit one block width apart (left, centre, right), 8 units below this
		// object.
		columns = new BlockColumn[3];
		columns[0] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[0].transform.parent = transform;
		columns[0].transform.localPosition = new Vector3(-1*blockWidth, -8, columns[0].transform.localPosition.z);
		columns[1] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[1].transform.parent = transform;
		columns[1].transform.localPosition = new Vector3(0, -8, columns[1].transform.localPosition.z);
		columns[2] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[2].transform.parent = transform;
		columns[2].transform.localPosition = new Vector3(blockWidth, -8, columns[0].transform.localPosition.z);
	}

	
	public void ArrowButtonPressed()
	{
	}

	public void ExitButtonPressed()
	{
		if (gameState == GameState.outro)
			return;

		// Quitting counts as a death and skips the outro animation.
		PlayerPrefs.SetString("causeOfDeath", "You died of a broken heart");
		HandleDeath();
	}

	IEnumerator EndGame()
	{
		gameState = GameState.outro;

		// A zero-second wait still defers the scene change by a frame.
		yield return new WaitForSeconds(0.0f);

		dayCount++;
		PlayerPrefs.SetInt("dayCount", dayCount);

		Application.LoadLevel("Hunt Post Game");
	}

	void HandleDeath()
	{
		SaveGameState();

		gameState = GameState.outro;

		// A death on the first day, or once continueCount reaches 4, ends the run; otherwise the
		// day can be reset. Example: day 3 with continueCount 2 loads the reset scene.
		int i = PlayerPrefs.GetInt("continueCount");

		if (dayCount < 2 || i >= 4)
		{
			// we died!
			Application.LoadLevel("Hunt Game Over");
		}
		else
		{
			// reset the day!
			Application.LoadLevel("Hunt Reset Game");
		}

	}




	/// <summary>
	/// Sectors 0–8 number the 3×3 grid row by row from the bottom-left, so 0 is bottom-left and 6
	/// is top-left, as KillBlock(int) decodes them. The gesture is mapped to the line through that
	/// sector: double-letter results pick a whole row or column, diagonals pass through, and other
	/// directions are dropped. Example: sector 0 swiped N becomes WW, the left column, and swiped E
	/// becomes SS, the bottom row.
	/// </summary>
	public void SlashFrom(int sector, Direction dir)
	{
		Direction slashDir = Direction.N; 
		bool validSlash = true;
		
		Debug.Log("SlashFrom " + sector + " towards " + dir);
		
		switch(sector)
		{
		case 0:
			if (dir == Direction.N)
				slashDir = Direction.WW;
			else if (dir == Direction.NE)
				slashDir = Direction.NE;
			else if (dir == Direction.E)
				slashDir = Direction.SS;
			else
				validSlash = false;
			break;
			
		case 1:
			if (dir == Direction.W)
				slashDir = Direction.SS;
			else if (dir == Direction.N)
				slashDir = Direction.N;
			else if (dir == Direction.E)
				slashDir = Direction.SS;
			else
				validSlash = false;
			break;
			
		case 2:
			if (dir == Direction.W)
				slashDir = Direction.SS;
			else if (dir == Direction.NW)
				slashDir = Direction.NW;
			else if (dir == Direction.N)
				slashDir = Direction.EE;
			else
				validSlash = false;
			break;
			
		case 3:	// left
			if (dir == Direction.N)
				slashDir = Direction.WW;
			else if (dir == Direction.E)
				slashDir = Direction.E;
			else if (dir == Direction.S)
				slashDir = Direction.WW;
			else
				validSlash = false;
			break;
			
		// The centre lies on every line, so the gesture direction is used unchanged.
		case 4:		// mid
			slashDir = dir;
			break;
			
		case 5:		// right
			if (dir == Direction.N)
				slashDir = Direction.EE;
			else if (dir == Direction.W)
				slashDir = Direction.W;
			else if (dir == Direction.S)
				slashDir = Direction.EE;
			else
				validSlash = false;
			break;
			
		case 6:
			if (dir == Direction.E)
				slashDir = Direction.NN;
			else if (dir == Direction.SE)
				slashDir = Direction.SE;
			else if (dir == Direction.S)
				slashDir = Direction.WW;
			else
				validSlash = false;
			break;
			
		case 7:
			if (dir == Direction.W)
				slashDir = Direction.NN;
			else if (dir == Direction.S)
				slashDir = Direction.S;
			else if (dir == Direction.E)
				slashDir = Direction.NN;
			else
				validSlash = false;
			break;
			
		case 8:
			if (dir == Direction.W)
				slashDir = Direction.NN;
			else if (dir == Direction.SW)
				slashDir = Direction.SW;
			else if (dir == Direction.S)
				slashDir = Direction.EE;
			else
				validSlash = false;
			break;
		}

		if (validSlash)
			SlashDirection(slashDir);
	}

	/// <summary>
	/// Values 0 and 1 are the two diagonals, with 1 rotated 90°. Values 2–4 are the left, centre
	/// and right columns, shifted by one block width. Values 5–7 are the top, middle and bottom
	/// rows, rotated 90° and shifted by one block height.
	/// </summary>
	public void animateSwipe(int which)
	{
		bool isOrthog = false;
		bool isDiag = false;
		float rot = 0.0f;
		float posX = swipeImageOrthogOrig.x;
		float posY = swipeImageOrthogOrig.y;
		switch(which)
		{
		case 0:
			isDiag = true;
			break;
		case 1:
			isDiag = true;
			rot = 90.0f;
			break;
		case 2:
			isOrthog = true;
			posX = posX - blockWidth;
			break;
		case 3:
			isOrthog = true;
			break;
		case 4:
			isOrthog = true;
			posX = posX + blockWidth;
			break;
		case 5:
			isOrthog = true;
			rot = 90.0f;
			posY = posY + blockHeight;
			break;
		case 6:
			isOrthog = true;
			rot = 90.0f;
			break;
		case 7:
			isOrthog = true;
			rot = 90.0f;
			posY = posY - blockHeight;
			break;
		}

		swipeImageTimer = swipeImageAnimateDuration;
		if (swipeImageDiag != null)
		{
			if (isDiag)
			{
				swipeImageDiag.transform.localRotation = Quaternion.Euler(0,0,rot);
				swipeImageDiag.color = colorOpaque;
			}
			else
			{
				swipeImageDiag.color = colorTransparent;
			}
		}
		if (swipeImageOrthog != null)
		{
			if (isOrthog)
			{
				swipeImageOrthog.transform.localRotation = Quaternion.Euler(0,0,rot);
				swipeImageOrthog.transform.localPosition = new Vector3(posX, posY, 0);
				swipeImageOrthog.color = colorOpaque;
			}
			else
			{
				swipeImageOrthog.color = colorTransparent;
			}
		}
	}

	/// <summary>
	/// Removes three blocks on one line, where column index 0 is the bottom row. Row swipes take
	/// the same index from each column; column swipes call KillBlock(0) three times on one column.
	/// Blocks are scored before they are destroyed, because DoScoreForSwipe reads their types
	/// through swipeBlocks.
	/// </summary>
	public void SlashDirection(Direction dir) {

		if (gameState != GameState.swipeReady)
			return;

		Debug.Log("SlashDirection " + dir);
		Block blockA = null;
		Block blockB = null;
		Block blockC = null;

		switch(dir)
		{    
		case Direction.NN:
			blockA = columns[0].KillBlock(2);
			blockB = columns[1].KillBlock(2);
			blockC = columns[2].KillBlock(2);
			animateSwipe(5);
			break;

		case Direction.E:
		case Direction.W:
			blockA = columns[0].KillBlock(1);
			blockB = columns[1].KillBlock(1);
			blockC = columns[2].KillBlock(1);
			animateSwipe(6);
			break;

		case Direction.SS:
			blockA = columns[0].KillBlock(0);
			blockB = columns[1].KillBlock(0);
			blockC = columns[2].KillBlock(0);
			animateSwipe(7);
			break;

		case Direction.WW:
			blockA = columns[0].KillBlock(0);
			blockB = columns[0].KillBlock(0);
			blockC = columns[0].KillBlock(0);
			animateSwipe(2);
			break;

		case Direction.N:
		case Direction.S:
			blockA = columns[1].KillBlock(0);
			blockB = columns[1].KillBlock(0);
			blockC = columns[1].KillBlock(0);
			animateSwipe(3);
			break;

		case Direction.EE:
			blockA = columns[2].KillBlock(0);
			blockB = columns[2].KillBlock(0);
			blockC = columns[2].KillBlock(0);
			animateSwipe(4);
			break;

		case Direction.NE:
		case Direction.SW:
			blockA = columns[0].KillBlock(0);
			blockB = columns[1].KillBlock(1);
			blockC = columns[2].KillBlock(2);
			animateSwipe(0);
			break;

		case Direction.SE:
		case Direction.NW:
			blockA = columns[0].KillBlock(2);
			blockB = columns[1].KillBlock(1);
			blockC = columns[2].KillBlock(0);
			animateSwipe(1);
			break;
		}

		swipeBlocks[0] = blockA;
		swipeBlocks[1] = blockB;
		swipeBlocks[2] = blockC;
		
		DoScoreForSwipe();
		
		RefillBlocks();
		
		Destroy(blockA.gameObject);
		Destroy(blockB.gameObject);
		Destroy(blockC.gameObject);

		// Example: after 10 swipes the overlay alpha is 0.5.
		dayOverlayAlpha -= swipeImageAnimateDuration;
		if (dayOverlayAlpha < 0.0f)
			dayOverlayAlpha = 0.0f;

		dayBackgroundOverlay.color = new Color(1.0f,1.0f,1.0f,dayOverlayAlpha);
	}

	/// <summary>
	/// Three matching types collect that item. Any mismatch resets the combo and, if a bear is
	/// among them, costs one health. Every call then spends one move and, unless fire is already 0,
	/// one fire.
	/// </summary>
	public void DoScoreForSwipe()
	{
		Block blockA = swipeBlocks[0];
		Block blockB = swipeBlocks[1];
		Block blockC = swipeBlocks[2];
		
		int t = blockA.GetBlockType();
		int t1 = blockB.GetBlockType();
		int t2 = blockC.GetBlockType();

		SetStory("");
		storyGraphic.gameObject.SetActive(false);

		Sprite storySprite = null;
		bool onFire = false;


		if (t != t1 || t != t2)
		{
			// took damage
			if (audioMan != null)
				audioMan.PlaySound("sfx_swipe");

			comboCount = 0;
			comboText.text = "";

			if (t == 3 || t1 == 3 || t2 == 3)
			{
				SetStory("a bear attacked!");
				storyGraphic.sprite = spriteManager.sprite3mini.sprite;
				storyGraphic.gameObject.SetActive(true);

				lifebar.SubtractHealth(1);
				if (lifebar.GetHealth() <= healthFlashAmt)
					AddFlashingObject(lifebar.graphicsHolder);

				if (audioMan)
					audioMan.PlaySound("sfx_hurt");

				// Health 0 starts the bear outro; gameState becomes outro, so further swipes are
				// ignored.
				if (lifebar.GetHealth() == 0)
				{
					// DEAD!
					PlayerPrefs.SetString("causeOfDeath", "You were slain by an ice bear");
					StartDeathOutroBear();
				}
			}
		}
		else
		{
			// ADDITIONAL BONUS
			if (useCombos)
				comboCount++;
			
			SetStory("collected!");

			if (comboCount > 1)
				SetStory("collected (x2)!");

			
			int type1 = t;
			
			if (audioMan != null)
			{
				if (comboCount > 1)
					audioMan.PlaySound("sfx_combo");
				else
					audioMan.PlaySound("sfx_swipe");

				
				if (comboCount > 1 && type1 != T_ACORN)
					audioMan.PlaySound("sfx_bonus");
			}

			
			// Score grows by 100 per combo step, so comboCount 2 adds 200. comboCount rises only
			// when useCombos is set; if it stays 0, a match adds nothing and shows x0.
			comboText.text = "x" + comboCount;
			score += (comboCount * 100);
			scoreText.text = "" + score;
			comboScoreText.text = "" + (100*comboCount);
			comboTimer = 0.4f;
			
			Debug.Log("Combo count is: " + comboCount + ", block type is: " + swipeBlocks[0].GetBlockType());


			// Example: fire 4 plus a plain fire match gives 10, which is above 5, so the fire
			// widget stops blinking; the per-move cost below then leaves 9.
			if (type1 == T_FIRE)
			{
				if (comboCount > 1)
					statDisplay.AddCount(type1, fireUpAmountBonus);
				else
					statDisplay.AddCount(type1, fireUpAmount);

				if (statDisplay.GetCount(T_FIRE) > fireFlashAmt)
					RemoveFlashingObject(statDisplay.colorBlock0.gameObject);
			}
			else
			{
				if (comboCount > 1)
					statDisplay.AddCount(type1, 2);
				else
					statDisplay.AddCount(type1, 1);
			}

			switch (type1)
			{
			case T_ACORN:		// acorns to restore health
				storySprite = spriteManager.sprite1mini.sprite;
				SetStory("health restored!");
				if (audioMan)
					audioMan.PlaySound("sfx_acorn");

				lifebar.SetHealthMax();
				RemoveFlashingObject(lifebar.graphicsHolder);
				break;
				
			case T_ARROW:	// arrows to get more bears
				storySprite = spriteManager.sprite2mini.sprite;
				SetStory("picked up an arrow");
				if (comboCount > 1)
					SetStory("picked up 2 arrows");
				if (audioMan)
					audioMan.PlaySound("sfx_arrow");

				break;
				
			case T_FIRE:		// block 0 for fire
				storySprite = spriteManager.sprite0mini.sprite;
				SetStory("gathered 5 fire");
				if (comboCount > 1)
					SetStory("gathered 10 fire");
				if (audioMan)
					audioMan.PlaySound("sfx_fire");

				// The clamp is 31 rather than 30 because one fire is still deducted below, leaving
				// exactly fireBagSize.
				if ((statDisplay.GetCount(T_FIRE) > fireBagSize+1) && (capFireBagSize))
				{
					statDisplay.SetCount(T_FIRE, fireBagSize+1);
				}

				break;
				
			case T_BEAR:	// block 3 for bear (add 1 bear bonus to bag)
				SetStory("caught a bear!");
				if (comboCount > 1) 
					SetStory("caught 2 bears!");
				storySprite = spriteManager.sprite3mini.sprite;
				if (audioMan)
					audioMan.PlaySound("sfx_bear");

				break;
			}

			storyGraphic.sprite = storySprite;
			storyGraphic.gameObject.SetActive(true);
		}

		statDisplay.SubtractMoves(1);
		if (statDisplay.movesLeft <= 2)
			AddFlashingObject(statDisplay.tMovesLeft.gameObject);

		// Fire is checked before it is spent. With 1 fire, the move leaves 0 and the player
		// survives; the next move at 0 is fatal.
		if (statDisplay.GetCount(T_FIRE) <= 0)
		{
			statDisplay.SetCount(T_FIRE, 0);
			// DEAD!
			PlayerPrefs.SetString("causeOfDeath", "You froze to death");
			StartDeathOutroFire();
		}
		else
		{
			statDisplay.AddCount(T_FIRE, -1);
			if (statDisplay.GetCount(T_FIRE) <= fireFlashAmt)
				AddFlashingObject(statDisplay.colorBlock0.gameObject);
		}
	}


	/// <summary>
	/// Needs at least quiverSize arrows. Firing removes every bear block on the board, adds them to
	/// the bear count, empties the arrows and enlarges the quiver by one, so with a quiver of 2 the
	/// next volley needs 3. It costs a move and a fire like a swipe, then refills the columns.
	/// </summary>
	public void FireArrowsManually()
	{
		if (gameState != GameState.swipeReady)
			return;

		if (statDisplay.GetCount(T_ARROW) < statDisplay.GetQuiverSize())
			return;

		SetStory("");
		storyGraphic.gameObject.SetActive(false);
		Sprite storySprite = null;
		comboCount = 0;

		SetStory("arrows fired!");
		int bearCount = KillAllBlocksOfType(T_BEAR);
		statDisplay.SetCount(T_ARROW, 0);
		statDisplay.SetQuiverSize(statDisplay.GetQuiverSize()+1);
		statDisplay.AddCount(T_BEAR, bearCount);
		if (audioMan) audioMan.PlaySound("sfx_allbears");


		statDisplay.SubtractMoves(1);
		if (statDisplay.movesLeft <= 2)
			AddFlashingObject(statDisplay.tMovesLeft.gameObject);

		if (statDisplay.GetCount(T_FIRE) <= 0)
		{
			statDisplay.SetCount(T_FIRE, 0);
			// DEAD!
			PlayerPrefs.SetString("causeOfDeath", "You froze to death");
			StartDeathOutroFire();
		}
		else
		{
			statDisplay.AddCount(T_FIRE, -1);
			if (statDisplay.GetCount(T_FIRE) <= fireFlashAmt)
				AddFlashingObject(statDisplay.colorBlock0.gameObject);
		}

		RefillBlocks();
	}

	void SetStory(string s)
	{
		statDisplay.SetStory(s);
	}
	
	/// <summary>
	/// Matches are collected before any removal, so removing a block does not disturb the index
	/// loop over the column. Returns the number of blocks of bType removed.
	/// </summary>
	public int KillAllBlocksOfType(int bType)
	{
		int bearsKilled = 0;

		foreach (BlockColumn col in columns)
		{
			List<Block> toKillFromCol = new List<Block>();

			for (int i = 0; i < col.GetBlockListSize(); i++)
			{
				if (col.GetBlockAt(i).GetBlockType() == bType)
				{
					Block b = col.GetBlockAt(i);
					toKillFromCol.Add(b);
				}
			}

			foreach (Block b in toKillFromCol)
			{
				bearsKilled++;
				col.KillBlock(b);
				Destroy(b.gameObject);
			}

		}

		return bearsKilled;
	}

	public void KillBlock(int sector) {
		
		int j = 0;
		int k = 0;
		// A sector decodes to column sector % 3 and index sector / 3; for example, sector 7 is
		// column 1, index 2.
		k = sector / 3;
		j = sector % 3;
		
		Debug.Log("Killing block at sector " + sector + ": " + j + "," + k);
		
		Destroy(columns[j].KillBlock(k).gameObject);
		RefillBlocks();
	}

	/// <summary>
	/// Each column generates its new blocks before positioning them.
	/// </summary>
	public void RefillBlocks()
	{
		foreach (BlockColumn column in columns) {
			column.GenerateBlocks();
			column.PositionBlocks();
		}

		SetGameState(GameState.collapsing);
	}

	void SetGameState(GameState newState)
	{
	}

	void ShowMenu()
	{
		// The menu is frozen during the outro.
		if (gameState == GameState.outro)
			return;

		// toggle the game menu and button
		gameMenu.SetActive(true);
		gameMenuButton.SetActive(false);
	}

	void HideMenu()
	{
		if (gameState == GameState.outro)
			return;

		// toggle the game menu and button
		gameMenu.SetActive(false);
		gameMenuButton.SetActive(true);
	}

	void SaveGameState()
	{
		HuntGameData data = CreateStateData();
		data.SaveToPrefs("lastHuntDayData");
	}

	// create serializable data obj
	HuntGameData CreateStateData()
	{
		// Holds the stats needed to replay the day; LoadGameState restores the same fields.
		HuntGameData data = new HuntGameData();
		data.gameID = gameID;

		data.dayCount = dayCount;
		data.health = lifebar.GetHealth();
		data.bears = statDisplay.GetCount(T_BEAR);
		data.arrows = statDisplay.GetCount(T_ARROW);
		data.quiverSize = statDisplay.GetQuiverSize();
		data.acorns = statDisplay.GetCount(T_ACORN);
		data.fires = statDisplay.GetCount(T_FIRE);

		return data;
	}

	void LoadGameState(string prefString)
	{
		Debug.Log("Reloading game state");

		HuntGameData data = new HuntGameData();
		data.LoadFromPrefs(prefString);

		gameID = data.gameID;
		dayCount = data.dayCount;
		// Writes the restored day back so the stored dayCount matches the snapshot.
		PlayerPrefs.SetInt ("dayCount", dayCount);

		lifebar.SetHealth(data.health);
		statDisplay.SetQuiverSize(data.quiverSize);
		statDisplay.SetCount(T_BEAR, data.bears);
		statDisplay.SetCount(T_ARROW, data.arrows);
		statDisplay.SetCount(T_ACORN, data.acorns);
		statDisplay.SetCount(T_FIRE, data.fires);
	}

	void ResetDayPressed()
	{
		// When Start sees this flag, it reloads lastHuntDayData and then clears the flag.
		PlayerPrefs.SetInt("reloadLastDay", 1);
		Application.LoadLevel("Hunt Pre Game");
	}

	void OfferRestartOnDeath()
	{
		Application.LoadLevel("Hunt Reset Game");

	}
		
}
