using UnityEngine;

/// <summary>
/// Reads drags that start on this object's Collider2D and passes the start sector and swipe
/// direction to board.
/// </summary>
public class GameBoardSlicer : MonoBehaviour {
	
	public GameBoard board;

	bool dragging;
	int startSector;
	int endSector;
	Vector2 startPoint;
	Vector2 endPoint;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateTouch();
	}

	// update touch logic
	void UpdateTouch()
	{
		// Support for Touch input on iOS, Android and Windows Phone 8
		foreach ( Touch touch in Input.touches )
		{
			if( touch.phase == TouchPhase.Began )
			{
				TouchStart( touch.position );
			}
			else if( touch.phase == TouchPhase.Moved )
			{
				TouchMove( touch.position );
			}
			else if( touch.phase == TouchPhase.Ended )
			{
				TouchFinish( touch.position );
			}
		}
		
		// Support for mouse input when running in the editor
		if( Input.touches.Length == 0 )
		{
			if( Input.GetMouseButtonDown( 0 ) )
			{
				TouchStart( Input.mousePosition );
			}
			
			if( Input.GetMouseButton( 0 ) )
			{
				TouchMove( Input.mousePosition );
			}
			
			if( Input.GetMouseButtonUp( 0 ) )
			{
				TouchFinish( Input.mousePosition );
			}
		}
	}
	
	void TouchStart( Vector2 tPos )
	{
		// Needs a Collider2D on this GameObject.
		Collider2D c =  this.gameObject.GetComponent<Collider2D>();
		if(c.OverlapPoint(Camera.main.ScreenToWorldPoint(tPos)))
		{
			startSector = GetPosSector(Camera.main.ScreenToWorldPoint(tPos));
		}
		else
		{
			// quit early if touch isn't on object
			return;
		}
		dragging = true;
		startPoint = tPos;
		
	}
	
	void TouchMove( Vector2 tPos )
	{
	}
	
	void TouchFinish( Vector2 tPos )
	{
		if(dragging == false)
		{
			return;
		}
		dragging = false;
		endPoint = tPos;
		// only go with a swipe if of the proper length
		float distance = Vector2.Distance(tPos, startPoint);
		// Distances are in screen pixels, because both points are screen positions.
		if(distance < 25f)
		{
			return;
		}
		Direction dir = GetDirection(startPoint, endPoint);
		board.SlashFrom(startSector, dir);
	}

	// calculate the direction of the swipe
	Direction GetDirection(Vector2 v1, Vector2 v2)
	{
		Vector2 v3 = v2 - v1;
		Direction dir = Direction.N;
		
		// Vector2.Angle is unsigned (0 to 180). Leftward swipes are mirrored to 180 to 360, so the
		// angle runs clockwise from up. Each 45° band is centred on a compass direction: 100°
		// gives E, and 340° gives N.
		float a = Vector2.Angle(Vector2.up, v3);
		if(v1.x > v2.x)
		{
			a = 360f - a;
		}
		if(a < 22.5)
		{
			dir = Direction.N;
		}
		else if (a < 67.5)
		{
			dir = Direction.NE;
		}
		else if (a < 112.5)
		{
			dir = Direction.E;
		}
		else if (a < 157.5)
		{
			dir = Direction.SE;
		}
		else if (a < 202.5)
		{
			dir = Direction.S;
		}
		else if (a < 247.5)
		{
			dir = Direction.SW;
		}
		else if (a < 292.5)
		{
			dir = Direction.W;
		}
		else if (a < 337.5)
		{
			dir = Direction.NW;
		}
		else
		{
			dir = Direction.N;
		}
		
		Debug.Log("Direction is " + dir);
		return dir;
	}

	// get which of 9 sectors the touch occurred at
	int GetPosSector(Vector2 pos)
	{
		Vector2 tPoint = transform.InverseTransformPoint(pos);
		Debug.Log("transformed point " + tPoint.x + ", " + tPoint.y);
		
		// convert to percentage, where 0.0 is left/bottom and 1.0 is right/top
		float xPerc = (tPoint.x + 1) / 2f;
		float yPerc = (tPoint.y + 1) / 2f;
		Debug.Log("percentage " + xPerc + ", " + yPerc);
		
		int xVal;
		if(xPerc >= 0.66)
		{
			xVal = 3;
		}
		else if(xPerc >= 0.33)
		{
			xVal = 2;
		}
		else
		{
			xVal = 1;
		}
		
		int yVal;
		if(yPerc >= 0.66)
		{
			yVal = 3;
		}
		else if(yPerc >= 0.33)
		{
			yVal = 2;
		}
		else
		{
			yVal = 1;
		}
		
		// Row-major index. For example, top-left (xVal 1, yVal 3) gives sector 6.
		int sector = ((yVal - 1) * 3) + (xVal - 1);
		Debug.Log("sector " + sector);
		
		return sector;
	}

}
