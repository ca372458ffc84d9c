/*
 * Runs the match board. Three BlockColumn objects placed side by side form a 3x3 grid, and each
 * swipe clears a line of three blocks, scores it and refills the columns. SlashFrom takes a start
 * sector from 0 to 8 (row times three plus column) and a direction, and turns them into a line
 * Direction for SlashDirection. SlashDirection removes the three blocks, scores them, records
 * their types, refills the columns, destroys the removed objects and makes the day overlay more
 * transparent. The score is saved after every swipe, and the game ends on the move that uses up
 * statDisplay's count.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class MatchGameManager : MonoBehaviour {
	private BlockColumn[] columns;
	public BlockSpriteManager spriteManager;
	public const int T_FIRE = 0;
	public const int T_ACORN = 1;
	public const int T_ARROW = 2;
	public const int T_BEAR = 3;
	private int movesLeft;
	private int comboCount;
	private int score;
	private int[] lastSwipe;
	private Block[] swipeBlocks;
	public StatDisplay statDisplay;
	/// <summary>
	/// Grid spacing in world units; InitBoard places the columns at x = -2.2, 0 and 2.2 relative to
	/// this object.
	/// </summary>
	public static float blockHeight = 2.2f;
	public static float blockWidth = 2.2f;
	public BlockColumn blockColumnPrefab;
	public TextMesh comboText;
	public TextMesh comboScoreText;
	public TextMesh scoreText;
    public TextMesh storyText;
    public SpriteRenderer storyGraphic;
    public SpriteRenderer dayBackgroundOverlay;
    /// <summary>
    /// Starts fully opaque and drops by 1/24 each swipe, matching the 24 moves set in Start. After
    /// 24 swipes it reaches 1 - 24/24 = 0.
    /// </summary>
    private float dayOverlayAlpha = 1f;

	private float comboTimer = 1.0f;
	
	public GameState gameState;

    private bool firstSwipe = true;

	// Use this for initialization
	void Start () {
		spriteManager = FindObjectOfType(typeof (BlockSpriteManager)) as BlockSpriteManager;
		InitBoard();
		swipeBlocks = new Block[3];
		lastSwipe = new int[3];

        comboText.text = string.Empty;
        comboScoreText.text = string.Empty;
		scoreText.text = "record:" + PlayerPrefs.GetInt("recordMatchScore");
		// Each game has 24 moves, and DoScoreForSwipe takes one per swipe.
		statDisplay.SetMoveCount(24);

		gameState = GameState.swipeReady;

        storyText.text = string.Empty;
        storyGraphic.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// After a refill, swipes resume only once no column reports that it is still collapsing.
		if (gameState == GameState.collapsing) {
			bool isCollapsing = false;
			foreach (BlockColumn bc in columns) {
				if (bc.collapsing) {
					isCollapsing = true;
				}
			}
			if (!isCollapsing) {
				SetGameState(GameState.swipeReady); 
			} 
		}
	}
	
	private void InitBoard() {
		columns = new BlockColumn[3];

		// All three columns sit 8 units below this transform and differ only in x, by blockWidth
		// each.
		columns[0] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[0].transform.parent = transform;
		columns[0].transform.localPosition = new Vector3(-1 * blockWidth, -8.0f, columns[0].transform.localPosition.z);


		columns[1] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[1].transform.parent = transform;
		columns[1].transform.localPosition = new Vector3(0, -8.0f, columns[1].transform.localPosition.z);
		
		columns[2] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[2].transform.parent = transform;
		columns[2].transform.localPosition = new Vector3(1 * blockWidth, -8.0f,
		columns[0].transform.localPosition.z);
	}

	private void EndGame() {
		Application.LoadLevel("Match Game Over");
	}

	public void SlashFrom (int sector, Direction dir) {
		Direction swipeDir = Direction.N;
		bool success = true;

		Debug.Log("SlashFrom " + sector + " towards " + dir);

		// Each corner and edge sector accepts only three directions; any other direction sets
		// success to false, and nothing happens. For example, sector 0 swiped E maps to SS. Sector
		// 4, the centre, passes its direction through unchanged.
		switch (sector) {
			case 0:
			if (dir == Direction.N) {
				swipeDir = Direction.WW;
			} else if (dir == Direction.NE) {
				swipeDir = Direction.NE;
			} else if (dir == Direction.E) {
				swipeDir = Direction.SS;
			} else {
				success = false;
			}
			break;
			case 1:
			if (dir == Direction.W) {
				swipeDir = Direction.SS;
			} else if (dir == Direction.N) {
				swipeDir = Direction.N;
			} else if (dir == Direction.E) {
				swipeDir = Direction.SS;
			} else {
				success = false;
			}
			break;
			case 2:
			if (dir == Direction.W) {
				swipeDir = Direction.SS;
			} else if (dir == Direction.NW) {
				swipeDir = Direction.NW;
			} else if (dir == Direction.N) {
				swipeDir = Direction.EE;
			} else {
				success = false;
			}
			break;
			case 3:
			if (dir == Direction.N) {
				swipeDir = Direction.WW;
			} else if (dir == Direction.E) {
				swipeDir = Direction.E;
			} else if (dir == Direction.S) {
				swipeDir = Direction.WW;
			} else {
				success = false;
			}
			break;
			case 4:
				swipeDir = dir;
			break;
			case 5:
			if (dir == Direction.W) {
				swipeDir = Direction.W;
			} else if (dir == Direction.N) {
				swipeDir = Direction.EE;
			} else if (dir == Direction.S) {
				swipeDir = Direction.EE;
			} else {
				success = false;
			}
			break;
			case 6:
			if (dir == Direction.E) {
				swipeDir = Direction.NN;
			} else if (dir == Direction.SE) {
				swipeDir = Direction.SE;
			} else if (dir == Direction.S) {
				swipeDir = Direction.WW;
			} else {
				success = false;
			}
			break;
			case 7:
			if (dir == Direction.W) {
				swipeDir = Direction.NN;
			} else if (dir == Direction.S) {
				swipeDir = Direction.S;
			} else if (dir == Direction.E) {
				swipeDir = Direction.NN;
			} else {
				success = false;
			}
			break;
			case 8:
			if (dir == Direction.W) {
				swipeDir = Direction.NN;
			} else if (dir == Direction.SW) {
				swipeDir = Direction.SW;
			} else if (dir == Direction.S) {
				swipeDir = Direction.EE;
			} else {
				success = false;
			}
			break;
		}

		if (success) {
			SlashDirection(swipeDir);
		}
	}

	public void SlashDirection (Direction dir) {
		Debug.Log("SlashDirection " + dir);

		Block b0 = null;
		Block b1 = null;
		Block b2 = null;

		// NN, E/W and SS clear index 2, 1 and 0 in every column. WW, N/S and EE take three blocks
		// from column 0, 1 and 2. The diagonals take one block from each column, at rising (NE/SW)
		// or falling (SE/NW) indices.
		switch (dir) {
			case Direction.NN:
				b0 = columns[0].KillBlock(2);
				b1 = columns[1].KillBlock(2);
				b2 = columns[2].KillBlock(2);
			break;

			case Direction.E:
			case Direction.W:
				b0 = columns[0].KillBlock(1);
				b1 = columns[1].KillBlock(1);
				b2 = columns[2].KillBlock(1);
			break;

			case Direction.SS:
				b0 = columns[0].KillBlock(0);
				b1 = columns[1].KillBlock(0);
				b2 = columns[2].KillBlock(0);
			break;

			case Direction.WW:
				b0 = columns[0].KillBlock(0);
				b1 = columns[0].KillBlock(0);
				b2 = columns[0].KillBlock(0);
			break;

			case Direction.N:
			case Direction.S:
				b0 = columns[1].KillBlock(0);
				b1 = columns[1].KillBlock(0);
				b2 = columns[1].KillBlock(0);
			break;

			case Direction.EE:
				b0 = columns[2].KillBlock(0);
				b1 = columns[2].KillBlock(0);
				b2 = columns[2].KillBlock(0);
			break;

			case Direction.NE:
			case Direction.SW:
				b0 = columns[0].KillBlock(0);
				b1 = columns[1].KillBlock(1);
				b2 = columns[2].KillBlock(2);
			break;

			case Direction.SE:
			case Direction.NW:
				b0 = columns[0].KillBlock(2);
				b1 = columns[1].KillBlock(1);
				b2 = columns[2].KillBlock(0);
			break;
		}

		swipeBlocks[0] = b0;
		swipeBlocks[1] = b1;
		swipeBlocks[2] = b2;

		// Scoring and lastSwipe both read the removed blocks' types, so they run before those
		// blocks are destroyed.
		DoScoreForSwipe();
		DoStoryForSwipe();

		lastSwipe[0] = swipeBlocks[0].GetBlockType();
		lastSwipe[1] = swipeBlocks[1].GetBlockType();
		lastSwipe[2] = swipeBlocks[2].GetBlockType();

        firstSwipe = false;

		RefillBlocks();

		Destroy(b0.gameObject);
		Destroy(b1.gameObject);
		Destroy(b2.gameObject);

        dayOverlayAlpha -= (1/24f);
        dayBackgroundOverlay.color = new Color(1f, 1f, 1f, dayOverlayAlpha);
	}

	public void DoScoreForSwipe() {
		bool isCombo = false;

		// A swipe scores only when all three types match. The nth matching swipe in a row adds
		// n*100, so three in a row add 100, 200 and 300, for 600 in total. Any mismatch resets the
		// combo to 0.
		if ((swipeBlocks[0].GetBlockType() == swipeBlocks[1].GetBlockType()) && (swipeBlocks[0].GetBlockType() == swipeBlocks[2].GetBlockType())) {
			comboCount++;
			comboText.text = "x" + comboCount;
			score += comboCount * 100;
			scoreText.text = string.Empty + score;
			comboScoreText.text = string.Empty + 100 * comboCount;
			comboTimer = 0.4f;
		} else {
			comboCount = 0;
			comboText.text = string.Empty;
		}
		// Saved after every swipe so the game-over scene can read it whenever the game ends.
		PlayerPrefs.SetInt("lastMatchScore", score);

		Debug.Log("bTypes " + swipeBlocks[0].GetBlockType() + " " + swipeBlocks[1].GetBlockType() + " " + swipeBlocks[2].GetBlockType());

		statDisplay.SubtractMoves(1);
		// The game ends with the move that brings the count to zero.
		if (statDisplay.movesLeft <= 0) {
			EndGame();
		}
	}

    private void DoStoryForSwipe () {
    }

	/// <summary>
	/// Removes one block directly by sector, then refills without scoring or using a move. For
	/// example, sector 7 gives r = 2 and col = 1.
	/// </summary>
	public void KillBlock (int sector) {
		int col = 0;
		int r = 0;

		r = sector / 3;
		col = sector % 3;

		Debug.Log("Killing block at sector " + sector + ": " + col + "," + r);

		Destroy(columns[col].KillBlock(r).gameObject);
		RefillBlocks();
	}

	/// <summary>
	/// Each column generates replacement blocks and repositions them before the collapsing state is
	/// requested.
	/// </summary>
	public void RefillBlocks () {
		foreach (BlockColumn column in columns) {
			column.GenerateBlocks();		
			column.PositionBlocks();
		}
		SetGameState(GameState.collapsing);
	}

	private void SetGameState (GameState newState) {
	}
}
