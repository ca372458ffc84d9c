/*
 * Turns a swipe that starts on this object's 2D collider into a slash on the board. TouchStart
 * records the 3x3 cell under the press and its screen position. On release, TouchFinish turns a
 * long enough drag into one of eight compass directions and calls board.SlashFrom. Touch input
 * takes priority over the left mouse button, and all touches share one drag state.
 */
using UnityEngine;

public class MatchSlicer: MonoBehaviour
{
	public MatchGameManager board;
	
	private bool 	dragging;
	private int 	startSector;
	private int 	endSector;
	private Vector2	startPoint;
	private Vector2	endPoint;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateTouch();
	}	
	
	private void UpdateTouch()
	{
		foreach (Touch t in Input.touches) 
		{
			if (t.phase == TouchPhase.Began)
				TouchStart(t.position);
			else if (t.phase == TouchPhase.Moved)
				TouchMove(t.position);
			else if (t.phase == TouchPhase.Ended)
				TouchFinish(t.position);
		}
		
		// Mouse input is read only when there are no touches, so a touch frame is not also handled
		// as a mouse press.
		if (Input.touches.Length == 0) {
			if (Input.GetMouseButtonDown(0)) {
				TouchStart(Input.mousePosition);
			}
			if (Input.GetMouseButton(0)) {
				TouchMove(Input.mousePosition);
			}
			if (Input.GetMouseButtonUp(0)) {
				TouchFinish(Input.mousePosition);
			}	
		}
	}
	
	private void TouchStart(Vector2 tPos)
	{
		Debug.Log("TouchStart " + tPos.x + ", " + tPos.y);
		
		Collider2D col = gameObject.GetComponent<Collider2D>();
		// A press outside this object's collider returns before dragging is set, so no drag
		// starts.
		if (col.OverlapPoint(Camera.main.ScreenToWorldPoint(tPos)))
		{
			startSector = GetPosSector (Camera.main.ScreenToWorldPoint(tPos));
		}
		else {
			return;
		}
		dragging = true;
		startPoint = tPos;
	}
	
	private void TouchMove(Vector2 tPos)
	{
	}
	
	private void TouchFinish(Vector2 tPos)
	{
		if (!dragging) return;
		
		dragging = false;
		endPoint = tPos;
		float dist = Vector2.Distance(tPos, startPoint);
		// A release less than 25 screen pixels from the start counts as a tap: the drag ends, but
		// no slash is sent.
		if (dist < 25) return;
		Direction dir = GetDirection (startPoint, endPoint);
		board.SlashFrom (startSector, dir);
	}
	
	private Direction GetDirection(Vector2 v1, Vector2 v2)
	{
		Vector2 diff = v2 - v1;
		Direction slashDir = Direction.N;

		float angle = Vector2.Angle(Vector2.up, diff);
		// Vector2.Angle is unsigned (0–180), so leftward drags are mirrored into 180–360, giving a
		// clockwise bearing from up. For example, a drag from (100,100) to (50,150) gives diff
		// (-50,50) and angle 45, mirrored to 315, which is NW. Each direction covers 45° centred
		// on it.
		if (v1.x > v2.x)
			angle = 360-angle;

		if (angle < 22.5)
			slashDir = Direction.N;
		else if (angle < 67.5)
			slashDir = Direction.NE;
		else if (angle < 112.5)
			slashDir = Direction.E;
		else if (angle < 157.5)
			slashDir = Direction.SE;
		else if (angle < 202.5)
			slashDir = Direction.S;
		else if (angle < 247.5)
			slashDir = Direction.SW;
		else if (angle < 292.5)
			slashDir = Direction.W;
		else if (angle < 337.5)
			slashDir = Direction.NW;
		else
			slashDir = Direction.N;
		Debug.Log("Direction is " + slashDir);
		return slashDir;
	}
	
	private int GetPosSector(Vector2 pos)
	{
		Vector2 tpos = transform.InverseTransformPoint(pos);  
		Debug.Log("transformed point " + tpos.x + ", " + tpos.y);
		// Maps local coordinates, treated as -1..1, onto 0..1 thirds; values beyond that range
		// fall into the edge cells. For example, local (0.5, -0.8) gives xperc 0.75 → tx 3 and
		// yperc 0.1 → ty 1, so the sector is (0*3)+2 = 2. Cells run 0–8 row by row from the
		// bottom-left.
		float xperc = (tpos.x + 1) / 2;
		float yperc = (tpos.y + 1) / 2;
		Debug.Log("percentage " + xperc + ", " + yperc);
		int tx, ty;
		if (xperc >= .66)
			tx = 3;
		else if (xperc >= .33)
			tx = 2;
		else
			tx =1;
		if (yperc >= .66)
			ty = 3;
		else if (yperc >= .33)
			ty = 2;
		else
			ty = 1;
		int sector = ((ty-1) * 3) + (tx-1);
		Debug.Log("sector " + sector);
		return sector;
	}
}
