/*
 * Runs a three-column block board where swipes remove blocks. InitBoard builds the columns once in
 * Start, and every later method indexes them 0 to 2. SlashFrom turns a touch sector and swipe
 * direction into a board line. SlashDirection checks that line's columns for the needed block
 * types and removes one block from each. It then puts those blocks in swipeBlocks for
 * DoActionsForSwipe, which plays sounds and reports the types to boardManager. Finally it records
 * their types, optionally refills the columns and destroys the removed objects, while Update hides
 * the swipe image once its short timer runs out.
 */
using UnityEngine;

public class GameBoard : MonoBehaviour {

	// column width and height constants that define board
	public static float blockHeight = 2.2f;
	public static float blockWidth = 2.2f;

	// block type constants
	public const int T_FIRE = 0;
	public const int T_ACORN = 1;
	public const int T_ARROW = 2;
	public const int T_BEAR = 3;

	// gameboard columns, manage vertical arrangements
	public BlockColumn blockColumnPrefab;
	/// <summary>
	/// Index 0 sits at x = -blockWidth, 1 at the centre and 2 at +blockWidth, so index order is
	/// left to right; IsCleared, countBlocksOfType and SlashDirection assume exactly three entries.
	/// </summary>
	BlockColumn[] columns;

	// board references
	public GameBoardManager boardManager;
	public BlockSpriteManager spriteManager;

	// swipe image sprite
	public SpriteRenderer swipeImageDiag; // for diagonal swipes
	public SpriteRenderer swipeImageOrthog; // for orthoganal swipes
	/// <summary>
	/// Seconds left before the swipe images are hidden again; zero means nothing is pending.
	/// </summary>
	float swipeImageTimer;
	const float swipeImageAnimateDuration = 0.05f;
	/// <summary>
	/// The images are hidden by setting their alpha to zero rather than by disabling their objects.
	/// </summary>
	Color colorTransparent = new Color(1f, 1f, 1f, 0f);
	Color colorOpaque = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// Captured in Start so that animateSwipe always offsets from the resting position instead of
	/// adding offsets onto the previous swipe's position.
	/// </summary>
	Vector3 swipeImageOrthogOrig = new Vector3(0f, 0f, 0f);

	// status of swipes, whether AI or player should play
	public GameState gameState;

	// gameplay controls
	public bool autoRefill = true; // whether sprites automatically get added to columns on swipe

	// polytouch slice engine
	int[] lastSwipe;
	/// <summary>
	/// Both arrays get one slot per column in Start; swipeBlocks must be filled before
	/// DoActionsForSwipe reads it.
	/// </summary>
	Block[] swipeBlocks;

	// access to sound engine
	public AudioManager audioMan;

	// Use this for initialization
	void Start () {
		// May find nothing, so every sound call below checks audioMan for null first.
		audioMan = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		// The columns must exist before the arrays below are used by any swipe.
		InitBoard();
		swipeBlocks = new Block[3];
		lastSwipe = new int[3];
		gameState = GameState.swipeReady;
		if(swipeImageDiag != null)
		{
			swipeImageDiag.color = colorTransparent;
		}
		if(swipeImageOrthog != null)
		{
			swipeImageOrthogOrig = swipeImageOrthog.transform.localPosition;
			swipeImageOrthog.color = colorTransparent;
		}
	}

	// check on the progress of swipe image
	void Update()
	{
		// Example: animateSwipe sets 0.05 s; at 60 frames per second about 0.0167 s is taken off
		// each frame, so the images go transparent after roughly three frames.
		if(swipeImageTimer > 0f)
		{
			swipeImageTimer -= Time.deltaTime;
			if(swipeImageTimer < 0f)
			{
				swipeImageTimer = 0f;
				if(swipeImageDiag != null)
				{
					swipeImageDiag.color = colorTransparent;
				}
				if(swipeImageOrthog != null)
				{
					swipeImageOrthog.color = colorTransparent;
				}
			}
		}

		// check whether any column is still collapsing
		if(gameState == GameState.collapsing)
		{
			bool stillCollapsing = false;
			foreach(BlockColumn c in columns)
			{
				if(c.collapsing == true)
				{
					stillCollapsing = true;
				}
			}
		}
	}

	/// <summary>
	/// True when no column holds a fire block; it uses the same per-column HasBlock test that
	/// SlashDirection uses.
	/// </summary>
	public bool IsCleared()
	{
		if(columns[0].HasBlock(T_FIRE) || columns[1].HasBlock(T_FIRE) || columns[2].HasBlock(T_FIRE))
		{
			return false;
		}
		return true;
	}

	// setups blank board and clears existing sprites
	void InitBoard()
	{
		// init stacks
		columns = new BlockColumn[3];
		// Each column is parented to the board and placed 8 units below its origin; only x differs
		// between the three.
		columns[0] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[0].transform.parent = transform;
		columns[0].transform.localPosition = new Vector3(-1 * blockWidth, -8f, columns[0].transform.localPosition.z);
		columns[1] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[1].transform.parent = transform;
		columns[1].transform.localPosition = new Vector3(0, -8f, columns[1].transform.localPosition.z);
		columns[2] = Instantiate(blockColumnPrefab, transform.position, transform.rotation) as BlockColumn;
		columns[2].transform.parent = transform;
		columns[2].transform.localPosition = new Vector3(blockWidth, -8f, columns[0].transform.localPosition.z);

		// kill existing blocks
		ClearBoard();
	}
	
	// kill all sprites on the board, of any or given type
	public void ClearBoard(int blockType = -1)
	{
		// The type, including the default -1, is passed unchanged to every column.
		foreach(BlockColumn c in columns)
		{
			c.KillAllBlocks(blockType);
		}
	}

	// count how many blocks of a type exist in all columns
	public int countBlocksOfType(int bType)
	{
		// Scans every block of every column by index, so the cost grows with the total block
		// count.
		int count = 0;
		for(int i = 0; i < 3; i++)
		{
			BlockColumn c = columns[i];
			for(int j = 0; j < c.GetBlockListSize(); j++)
			{
				if(c.GetBlockAt(j).GetBlockType() == bType)
				{
					count ++;
				}
			}
		}
		return count;
	}

	// load minigame preset
	public void LoadBlocks(System.Collections.Generic.List<int> blockList)
	{
		// Blocks are dealt round-robin, so a list of five goes to columns 0, 1, 2, 0, 1; each
		// column is positioned once after all its blocks are added.
		ClearBoard();
		int i = 0;
		foreach(int tType in blockList)
		{
			columns[i].AddBlock(tType, false);
			i = (i + 1) % 3;
		}
		for(int j = 0; j < 3; j++)
		{
			columns[j].PositionBlocks();
		}
	}

	// swipe effect


	// animate the visual image of a swipe
	public void animateSwipe(int which)
	{
		// Values 0 and 1 show the diagonal image, unrotated or turned 90 degrees. Values 2 to 4
		// show the orthogonal image on the left, centre or right column. Values 5 to 7 turn it 90
		// degrees onto the upper, middle or lower line. Example: 2 gives x = origin.x - 2.2.
		bool orthogSwipe = false; // whether a wide image must be shown
		bool diagSwipe = false; // whether a diag image must be shown
		float angle = 0f;
		float oldX = swipeImageOrthogOrig.x;
		float oldY = swipeImageOrthogOrig.y;
		switch(which)
		{
		case 0:
			diagSwipe = true;
			break;

		case 1:
			diagSwipe = true;
			angle = 90f;
			break;

		case 2:
			orthogSwipe = true;
			oldX += -1f * blockWidth;
			break;
		
		case 3:
			orthogSwipe = true;
			break;

		case 4:
			orthogSwipe = true;
			oldX += blockWidth;
			break;

		case 5:
			orthogSwipe = true;
			angle = 90f;
			oldY += blockHeight;
			break;

		case 6:
			orthogSwipe = true;
			angle = 90f;
			break;

		case 7:
			orthogSwipe = true;
			angle = 90f;
			oldY += -1 * blockHeight;
			break;
		}
		// Any value outside 0 to 7 still restarts the timer but leaves both images transparent.
		swipeImageTimer = swipeImageAnimateDuration;
		if(swipeImageDiag != null)
		{
			if(diagSwipe)
			{
				swipeImageDiag.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				swipeImageDiag.color = colorOpaque;
			}
			else
			{
				swipeImageDiag.color = colorTransparent;
			}
		}
		if(swipeImageOrthog != null)
		{
			if(orthogSwipe)
			{
				swipeImageOrthog.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				swipeImageOrthog.transform.localPosition = new Vector3(oldX, oldY, 0f);
				swipeImageOrthog.color = colorOpaque;
			}
			else
			{
				swipeImageOrthog.color = colorTransparent;
			}
		}
	}

	// convert a position and direction to a block killing command
	public void SlashFrom(int sector, Direction dir)
	{
		// Sectors run 0 to 8 row by row from the bottom-left. A swipe from the edge picks a line:
		// from sector 0, N gives WW (left column) and E gives SS (bottom line). Sector 4 passes
		// the direction straight through.
		Direction slashDirection = new Direction();
		bool slashPossible = true;
		switch(sector)
		{
		case 0: // sw
			if(dir == Direction.N)
			{
				slashDirection = Direction.WW;
			}
			else if (dir == Direction.NE)
			{
				slashDirection = Direction.NE;
			}
			else if (dir == Direction.E)
			{
				slashDirection = Direction.SS;
			}
			else
			{
				// Directions not listed for a sector leave slashPossible false, so the swipe is
				// ignored with no log.
				slashPossible = false;
			}
			break;

		case 1: // s
			if(dir == Direction.W)
			{
				slashDirection = Direction.SS;
			}
			else if (dir == Direction.N)
			{
				slashDirection = Direction.N;
			}
			else if (dir == Direction.E)
			{
				slashDirection = Direction.SS;
			}
			else
			{
				slashPossible = false;
			}
			break;

		case 2: // se
			if(dir == Direction.W)
			{
				slashDirection = Direction.SS;
			}
			else if (dir == Direction.NW)
			{
				slashDirection = Direction.NW;
			}
			else if (dir == Direction.N)
			{
				slashDirection = Direction.EE;
			}
			else
			{
				slashPossible = false;
			}
			break;

		case 3: // w
			if(dir == Direction.N)
			{
				slashDirection = Direction.WW;
			}
			else if (dir == Direction.E)
			{
				slashDirection = Direction.E;
			}
			else if (dir == Direction.S)
			{
				slashDirection = Direction.WW;
			}
			else
			{
				slashPossible = false;
			}
			break;

		case 4: // c
			slashDirection = dir;
			break;

		case 5: // e
			if(dir == Direction.N)
			{
				slashDirection = Direction.EE;
			}
			else if (dir == Direction.W)
			{
				slashDirection = Direction.W;
			}
			else if (dir == Direction.S)
			{
				slashDirection = Direction.EE;
			}
			else
			{
				slashPossible = false;
			}
			break;

		case 6: // nw
			if(dir == Direction.E)
			{
				slashDirection = Direction.NN;
			}
			else if (dir == Direction.SE)
			{
				slashDirection = Direction.SE;
			}
			else if (dir == Direction.S)
			{
				slashDirection = Direction.WW;
			}
			else
			{
				slashPossible = false;
			}
			break;

		case 7: // n
			if(dir == Direction.W)
			{
				slashDirection = Direction.NN;
			}
			else if (dir == Direction.S)
			{
				slashDirection = Direction.S;
			}
			else if (dir == Direction.E)
			{
				slashDirection = Direction.NN;
			}
			else
			{
				slashPossible = false;
			}
			break;

		case 8: // ne
			if(dir == Direction.W)
			{
				slashDirection = Direction.NN;
			}
			else if (dir == Direction.SW)
			{
				slashDirection = Direction.SW;
			}
			else if (dir == Direction.S)
			{
				slashDirection = Direction.EE;
			}
			else
			{
				slashPossible = false;
			}
			break;
		}

		if(slashPossible == true)
		{
			SlashDirection(slashDirection);
		}

	}

	/// <summary>
	/// NN, E/W and SS need one block of a single type in every column: arrows, acorns and fires,
	/// animated on the upper, middle and lower line. NE/SW needs fire, acorn and arrow from left to
	/// right; SE/NW needs the reverse.
	/// </summary>
	public void SlashDirection(Direction dir)
	{
		Block kFirst = null;
		Block kSecond = null;
		Block kThird = null;
		bool swipePossible = true;
		switch(dir)
		{
		case Direction.NN:
			if(columns[0].HasBlock(T_ARROW) && columns[1].HasBlock(T_ARROW) && columns[2].HasBlock(T_ARROW))
			{
				kFirst = columns[0].KillBlock(T_ARROW);
				kSecond = columns[1].KillBlock(T_ARROW);
				kThird = columns[2].KillBlock(T_ARROW);
				animateSwipe(5);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.E:
		case Direction.W:
			if(columns[0].HasBlock(T_ACORN) && columns[1].HasBlock(T_ACORN) && columns[2].HasBlock(T_ACORN))
			{
				kFirst = columns[0].KillBlock(T_ACORN);
				kSecond = columns[1].KillBlock(T_ACORN);
				kThird = columns[2].KillBlock(T_ACORN);
				animateSwipe(6);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.SS:
			if(columns[0].HasBlock(T_FIRE) && columns[1].HasBlock(T_FIRE) && columns[2].HasBlock(T_FIRE))
			{
				kFirst = columns[0].KillBlock(T_FIRE);
				kSecond = columns[1].KillBlock(T_FIRE);
				kThird = columns[2].KillBlock(T_FIRE);
				animateSwipe(7);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.WW:
			if(columns[0].HasBlock(T_ARROW))
			{
				// The WW, N/S and EE cases test a single column and then call KillBlock three
				// times on that same column.
				kFirst = columns[0].KillBlock(T_FIRE);
				kSecond = columns[0].KillBlock(T_FIRE);
				kThird = columns[0].KillBlock(T_FIRE);
				animateSwipe(2);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.N:
		case Direction.S:
			if(columns[1].HasBlock(T_ARROW))
			{
				kFirst = columns[1].KillBlock(T_FIRE);
				kSecond = columns[1].KillBlock(T_FIRE);
				kThird = columns[1].KillBlock(T_FIRE);
				animateSwipe(3);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.EE:
			if(columns[2].HasBlock(T_ARROW))
			{
				kFirst = columns[2].KillBlock(T_FIRE);
				kSecond = columns[2].KillBlock(T_FIRE);
				kThird = columns[2].KillBlock(T_FIRE);
				animateSwipe(4);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.NE:
		case Direction.SW:
			if(columns[0].HasBlock(T_FIRE) && columns[1].HasBlock(T_ACORN) && columns[2].HasBlock(T_ARROW))
			{
				kFirst = columns[0].KillBlock(T_FIRE);
				kSecond = columns[1].KillBlock(T_ACORN);
				kThird = columns[2].KillBlock(T_ARROW);
				animateSwipe(0);
			}
			else
			{
				swipePossible = false;
			}
			break;
			
		case Direction.SE:
		case Direction.NW:
			if(columns[0].HasBlock(T_ARROW) && columns[1].HasBlock(T_ACORN) && columns[2].HasBlock(T_FIRE))
			{
				kFirst = columns[0].KillBlock(T_ARROW);
				kSecond = columns[1].KillBlock(T_ACORN);
				kThird = columns[2].KillBlock(T_FIRE);
				animateSwipe(1);
			}
			else
			{
				swipePossible = false;
			}
			break;
		}
		
		// The order matters. swipeBlocks is filled before DoActionsForSwipe reads it. The removed
		// blocks' types are read before their objects are destroyed, and the refill runs in
		// between.
		if(swipePossible == true)
		{
			// setup polytouch effect
			swipeBlocks[0] = kFirst;
			swipeBlocks[1] = kSecond;
			swipeBlocks[2] = kThird;
			DoActionsForSwipe();

			// If KillBlock returned null, that lastSwipe slot keeps its value from an earlier
			// swipe.
			if(swipeBlocks[0] != null)
			{
				lastSwipe[0] = swipeBlocks[0].GetBlockType();
			}
			if(swipeBlocks[1] != null)
			{
				lastSwipe[1] = swipeBlocks[1].GetBlockType();
			}
			if(swipeBlocks[2] != null)
			{
				lastSwipe[2] = swipeBlocks[2].GetBlockType();
			}
			
			// refill the board
			if(autoRefill == true)
			{
				RefillBlocks();
			}
			// kill actual blocks being swiped
			if(kFirst != null)
			{
				// Destroy comes last, after every GetBlockType call on these blocks.
				Destroy(kFirst.gameObject);
			}
			if(kSecond != null)
			{
				Destroy(kSecond.gameObject);
			}
			if(kThird != null)
			{
				Destroy(kThird.gameObject);
			}
		}
		else
		{
			Debug.Log("Swipe failed");
		}
	}

	// play any sounds associated with last swipe
	public void DoActionsForSwipe()
	{
		// If any of the three blocks is missing, no sound plays and boardManager is not told.
		if(swipeBlocks[0] != null && swipeBlocks[1] != null && swipeBlocks[2] != null)
		{
			if(audioMan != null)
			{
				audioMan.PlaySound("sfx_swipe");
			}

			// check for combo's
			int combo = -1;
			// A combo needs all three types equal. Example: fire, acorn, bear is no combo, but it
			// contains a bear, so the hurt sound plays instead.
			if(swipeBlocks[0].GetBlockType() == swipeBlocks[1].GetBlockType()
			   && swipeBlocks[1].GetBlockType() == swipeBlocks[2].GetBlockType())
			{
				combo = swipeBlocks[0].GetBlockType();
			}

			// play combo sound
			if(combo != -1 && audioMan != null)
			{
				if(combo == T_FIRE)
				{
					audioMan.PlaySound("sfx_fire");
				}
				if(combo == T_ACORN)
				{
					audioMan.PlaySound("sfx_acorn");
				}
				if(combo == T_ARROW)
				{
					audioMan.PlaySound("sfx_arrow");
				}
				if(combo == T_BEAR)
				{
					audioMan.PlaySound("sfx_bear");
				}
			}
			// play hurt sound
			else if (audioMan != null && (swipeBlocks[0].GetBlockType() == T_BEAR 
			         || swipeBlocks[1].GetBlockType() == T_BEAR 
			         || swipeBlocks[2].GetBlockType() == T_BEAR))
			{
				audioMan.PlaySound("sfx_hurt");
			}

			// This runs whether or not audio exists; boardManager must be assigned or this call
			// throws.
			boardManager.BlocksWereSliced(
				swipeBlocks[0].GetBlockType(), 
				swipeBlocks[1].GetBlockType(),
				swipeBlocks[2].GetBlockType());
		}
	}

	// refills the board after a kill
	public void RefillBlocks()
	{
		// Each column first generates new blocks and is then repositioned.
		foreach(BlockColumn c in columns)
		{
			c.GenerateBlocks();
			c.PositionBlocks();
		}
	}
}
