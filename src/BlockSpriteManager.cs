/*
 * Holds scene renderers whose sprites blocks copy: plain and marked looks for types 0 to 4, and
 * small ones for types 0 to 3. Block.Awake finds it with FindObjectOfType.
 */
using UnityEngine;

public class BlockSpriteManager : MonoBehaviour {
	
	public SpriteRenderer sprite0;
	public SpriteRenderer sprite1;
	public SpriteRenderer sprite2;
	public SpriteRenderer sprite3;
	public SpriteRenderer sprite4;
	
	public SpriteRenderer sprite0marked;
	public SpriteRenderer sprite1marked;
	public SpriteRenderer sprite2marked;
	public SpriteRenderer sprite3marked;
	public SpriteRenderer sprite4marked;
	
	public SpriteRenderer sprite0mini;
	public SpriteRenderer sprite1mini;
	public SpriteRenderer sprite2mini;
	public SpriteRenderer sprite3mini;
	
	public int testVal;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
