/*
 * Picks each new block's colour type from a shared shuffled bag and shows the matching sprite from
 * the scene's sprite manager. The static probabilities set how many copies of each type go into a
 * bag: the whole part is a count, and the fraction is a per-mille chance of one extra copy. Awake
 * draws from the end of the bag and refills it only when it is empty, so SetBlockProbabilities
 * takes effect on the next refill.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : MonoBehaviour {
	
	const int numBlockTypes = 5;
	
	public BlockSpriteManager spriteManager;
	
	int bType = -1;
	
	bool marked = false;
	
	public GameObject mark;

	static List<int> blockTypeBuffer = new List<int>();
	
	/// <summary>
	/// With the defaults, each bag holds one each of types 0 to 3 and none of type 4.
	/// </summary>
	static float[] typeProbabilities = { 1.0f, 1.0f, 1.0f, 1.0f, 0.0f };
	
	public static void SetBlockProbabilities(float b0, float b1, float b2, float b3, float b4=0.0f) {
		typeProbabilities[0] = b0;
		typeProbabilities[1] = b1;
		typeProbabilities[2] = b2;
		typeProbabilities[3] = b3;
		typeProbabilities[4] = b4;
	}
	

	void Awake() {
		
		spriteManager = FindObjectOfType(typeof(BlockSpriteManager)) as BlockSpriteManager;
		
		// A refill must add at least one type, because the draw below reads the last entry.
		if(blockTypeBuffer.Count < 1) {
			refillBlockBuffer();
		}
		
		int t = blockTypeBuffer[blockTypeBuffer.Count-1];
		blockTypeBuffer.RemoveAt(blockTypeBuffer.Count-1);
		
		SetBlockType(t);
	}
	
	static void refillBlockBuffer() {
		List<int> tmpBuffer = new List<int>();
		
		Debug.Log("REFILLING BLOCKS");
		
		for(int i = 0; i < numBlockTypes; i++) {
			int intPart = (int)typeProbabilities[i];
			for(int j = 0; j < intPart; j++) {
				Debug.Log("  "+i);
				tmpBuffer.Add(i);
			}
			
			if(intPart < typeProbabilities[i]) {
				// For 1.5, one copy goes in and mod is 500, so Random.Range(0,1000) < 500 adds a
				// second copy half the time.
				int mod = (int)((typeProbabilities[i] - intPart) * 1000.0f);
				
				if(UnityEngine.Random.Range(0,1000) < mod) {
					Debug.Log("  "+i);
					tmpBuffer.Add(i);
				}
			}
		}
		
		// Moves random entries out of the temporary list, which shuffles the bag that Awake pops
		// from.
		while(tmpBuffer.Count > 0) {
			int index = UnityEngine.Random.Range(0,tmpBuffer.Count);
			blockTypeBuffer.Add(tmpBuffer[index]);
			tmpBuffer.RemoveAt(index);
		}
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Stores the type but changes the sprite only when a SpriteRenderer is present; the sprite set
	/// is chosen by the marked field.
	/// </summary>
	public void SetBlockType(int i, bool toMarked=false) {
		bType = i;
		
		SpriteRenderer r = GetComponent<SpriteRenderer>();
		if(r == null) { return; }
		
		if(marked) {
			r.sprite = GetMarkedSpriteForType(bType);
		} else {
			r.sprite = GetSpriteForType(bType);
		}
		

    }
	
	/// <summary>
	/// Unknown types fall back to type 0's sprite.
	/// </summary>
	public Sprite GetSpriteForType(int type) {

		Sprite s = spriteManager.sprite0.sprite;
				
		switch(type) {
			case 0:
				s = spriteManager.sprite0.sprite;
				break;
			case 1:
				s = spriteManager.sprite1.sprite;
				break;
			case 2:
				s = spriteManager.sprite2.sprite;
				break;
			case 3:
				s = spriteManager.sprite3.sprite;
				break;
			case 4:
				s = spriteManager.sprite4.sprite;
				break;
		}
		return s;
	}
	
	/// <summary>
	/// Unknown types fall back to type 0's marked sprite.
	/// </summary>
	public Sprite GetMarkedSpriteForType(int type) {

		Sprite s = spriteManager.sprite0marked.sprite;
				
		switch(type) {
			case 0:
				s = spriteManager.sprite0marked.sprite;
				break;
			case 1:
				s = spriteManager.sprite1marked.sprite;
				break;
			case 2:
				s = spriteManager.sprite2marked.sprite;
				break;
			case 3:
				s = spriteManager.sprite3marked.sprite;
				break;
			case 4:
				s = spriteManager.sprite4marked.sprite;
				break;
		}
		return s;
	}
	
	/// <summary>
	/// Each type has a fixed colour; type 4 and unknown types give black.
	/// </summary>
	public static Color GetColorForType(int type) {
		Color col = Color.black;
		
		switch(type) {
			case 0:
				col = new Color32(0,115,191,255);
				break;
			case 1:
				col = new Color32(181,79,0,255);
				break;
			case 2:
				col = new Color32(242,230,64,255);
				break;
			case 3:
				col = new Color32(115,204,242,255);
				break;
			case 4:
				col = Color.black;
				break;
		}
		
		return col;
	}
	
	public int GetBlockType() { return bType; }
	
	void SetMarked(bool b) {
		
	}
}
