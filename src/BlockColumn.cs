/*
 * Holds one column of blocks, bottom first, and each frame slides them down toward their slot at
 * index times GameBoard.blockHeight. Removing a block opens a gap that the blocks above fall into,
 * and collapsing stays set while any block is still above its slot. New blocks become children of
 * the column and get their type from their own Awake unless a type is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockColumn : MonoBehaviour {
	
	public bool collapsing = false;

	public Block blockPrefab;
	
	float slowFallSpeed = 7.0f;
	float fastFallSpeed = 14.0f;
	
	float fallSpeed;
	
	/// <summary>
	/// Static, so every column shares it; GenerateBlocks tops the list up to this count.
	/// </summary>
	static public int columnHeightInBlocks = 7;
	
	List<Block> blockList;
	
	void Awake () {
		blockList = new List<Block>();
		fallSpeed = slowFallSpeed;
		GenerateBlocks();
		PositionBlocks();
	}
	
	// Update is called once per frame
	void Update () {
		PositionBlocks();
	}
	
	public void AddBlock(int bType = -1, bool marked = false) {
		Block b = Instantiate(blockPrefab, this.transform.localPosition, this.transform.rotation) as Block;
		b.transform.parent = this.transform;
		if(bType >= 0) {
			b.SetBlockType(bType, marked);
		}
		blockList.Add(b);
	}
	
	public void GenerateBlocks() {
		while(blockList.Count < columnHeightInBlocks) {
			AddBlock();
		}
	}
	
	public void PositionBlocks() {
		collapsing = false;
		for(int i = 0; i < blockList.Count; i++) {
			// For example, the block at index 3 rests at 3 × blockHeight.
			float dest = (float)i * GameBoard.blockHeight;
			float currentY = blockList[i].transform.localPosition.y;
			
			if(currentY > dest) {
				collapsing = true;
				// A gap over 1.2 blocks switches to fast fall; speed starts slow and only resets to
				// slow when a block is removed.
				if(currentY - dest > GameBoard.blockHeight * 1.2) {
					fallSpeed = fastFallSpeed;
				}
				currentY -= fallSpeed*Time.deltaTime;
			}
			
			// Clamps overshoot so a block stops exactly at its slot.
			if(currentY < dest) {
				currentY = dest;
			}
			
			// Keeps each block at least one block height above the one below it, so it never sinks
			// into a neighbour that is still falling.
			if(i>0) {
				if(currentY < blockList[i-1].transform.localPosition.y+GameBoard.blockHeight) {
					currentY = blockList[i-1].transform.localPosition.y+GameBoard.blockHeight;
				}
			}
			
			blockList[i].transform.localPosition = new Vector3(blockList[i].transform.localPosition.x, currentY, blockList[i].transform.localPosition.z);
		}
	}
	
	public int GetBlockListSize() {
		return blockList.Count;
	}
	
	public Block GetBlockAt(int pos) {
		Block b = blockList[pos];
		return b;
	}
	
	/// <summary>
	/// A negative type destroys every block; otherwise the loop walks backwards so RemoveAt does
	/// not shift entries still to be checked.
	/// </summary>
	public void KillAllBlocks(int blockType = -1) {
		
		if(blockType < 0) {
			foreach(Block b in blockList) {
				Destroy(b.gameObject);
			}
			blockList.Clear();
		} else {
			for(int i = blockList.Count-1; i>=0; i--) {
				if(blockList[i].GetBlockType() == blockType) {
					Destroy(blockList[i].gameObject);
					blockList.RemoveAt(i);
				}
			}
		}		
	}
	
	public bool HasBlock(int pos) {
		if(pos < blockList.Count) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Out-of-range positions, including -1 from GetBlockPosition, return null and change nothing;
	/// a removed block is returned without its GameObject being destroyed.
	/// </summary>
	public Block KillBlock(int pos) {
		if(pos >= 0 && pos < blockList.Count) {
			Block b = blockList[pos];
			blockList.RemoveAt(pos);
			fallSpeed = slowFallSpeed;
			
			PositionBlocks();
			
			return b;
		}
		return null;
	}
	
	public void KillBlock(Block b) {
		KillBlock(GetBlockPosition(b));
	}
	
	public int GetBlockPosition(Block b) {
		for(int i = 0; i < blockList.Count; i++) {
			if(blockList[i] == b) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Removes the given block from the column and returns it, or returns null if the block is not
	/// in this column.
	/// </summary>
	public Block GetBlock(Block killMe) {
		return KillBlock(GetBlockPosition(killMe));
	}
}
