/*
 * Drives one ball through a launch-and-return turn, sharing all turn state through the GameManager
 * singleton. Only the ball flagged isFirstBall reads the mouse. It aims the arrow while the player
 * drags downward. On release it clears last turn's balls from the shared array, pushes itself
 * opposite the drag, and runs GameManager's coroutine that spawns the rest. Each ball that touches
 * "Down" slides to the x of the first ball to land. When ReachedBackToDownAfterRelease equals the
 * released count, that first lander becomes FirstBall and aiming is re-enabled.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour {

	public Rigidbody2D rigid;
	private int numberOfBalls;
	private Vector3 beginPos;
	private Vector3 currentPos;
	private Vector3 diff;
	Vector3 rotation;
	float maxValue = -2f;
	int tempCount;
	int tempNumberOfBalls;
	/// <summary>
	/// Only a ball with this set handles input in Update; it is set on the promoted ball when a
	/// turn ends.
	/// </summary>
	public bool isFirstBall = false;
	public float waitTime;
	Vector3 startPositionForBallPrefab;
	/// <summary>
	/// Magnitude of the force vector passed to AddForce at launch and when a SpreadBall redirects
	/// the ball.
	/// </summary>
	public float maxSpeed = 0.09f;
	int lastCountOfnumberOfBalls;
	public int PositionInArray;

	void Start()
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = GameManager.instance.BallSprites[GameManager.instance.selectedSprite];
		gameObject.GetComponent<SpriteRenderer>().enabled = true;
		// Only the current first ball unlocks aiming and shows the count label when it starts.
		if (GameManager.instance.FirstBall == this.gameObject)
		 {
			GameManager.instance.canDragAndRelease = true;
			GameManager.instance.OnlyNumberOfTextUsed.SetActive(true); 
		 }
	}

	public void SetText()
	{
		numberOfBalls = GameManager.instance.numberOfBalls;
		if (GameManager.instance.OnlyNumberOfTextUsed != null)
		 {
			GameManager.instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = "x" + numberOfBalls;
		 }
	}

	void Update ()
	{

		// Deactivating the object also halts any coroutine this component is running.
		if(GameManager.instance.isDead )
		{
			gameObject.SetActive(false);
		}

		if (isFirstBall) {
			if (Input.GetMouseButtonDown (0) && GameManager.instance.canDragAndRelease) {
				beginPos = Input.mousePosition;
				GameManager.instance.canDeletePowerUpsNow = false;
				GameManager.instance.Arrow.transform.position = new Vector2 (GameManager.instance.FirstBall.transform.position.x,GameManager.instance.Arrow.transform.position.y);
			}

			// A slot 1 holding the same object as slot 0 is cleared, because the launch below
			// requires slot 1 to be null.
			if (Input.GetMouseButton (0) && GameManager.instance.InstantiatedBallsInDragAndRelease [1] == GameManager.instance.InstantiatedBallsInDragAndRelease [0]) {
				GameManager.instance.InstantiatedBallsInDragAndRelease [1] = null;
			}

			if (Input.GetMouseButton (0) && GameManager.instance.canDragAndRelease) {
				currentPos = Input.mousePosition;
				diff = currentPos - beginPos;

				GameManager.instance.Arrow.transform.position = new Vector2 (GameManager.instance.FirstBall.transform.position.x,GameManager.instance.Arrow.transform.position.y);
				GameManager.instance.SetPathInArrow (diff.magnitude);
				// Only a drag more than 20 pixels downward aims. Example: dragging from (100,300)
				// to (100,200) gives diff (0,-100), so the arrow turns to atan2(-100,0) = -90
				// degrees. On release the force is -(0,-1)*0.09 = (0,0.09), straight up.
				if (diff.y < -20f) {
					GameManager.instance.Arrow.SetActive (true);
					GameManager.instance.Arrow.transform.FindChild("Balls").gameObject.SetActive (true);
					float rotZ = Mathf.Atan2 (currentPos.y - beginPos.y, currentPos.x - beginPos.x) * Mathf.Rad2Deg;
		
					rotation.z = rotZ;
					GameManager.instance.Arrow.transform.eulerAngles = rotation;
				} else {
					GameManager.instance.Arrow.transform.FindChild("Balls").gameObject.SetActive (false);
					
				}
				}

			if (Input.GetMouseButtonUp (0)) {
				GameManager.instance.Arrow.transform.FindChild("Balls").gameObject.SetActive (false);
			}
				
			// diff keeps the last drag, so the downward test here matches what the arrow last
			// showed.
			if (Input.GetMouseButtonUp (0) && GameManager.instance.canDragAndRelease && GameManager.instance.InstantiatedBallsInDragAndRelease[1] == null && !GameManager.instance.isrowMoving &&!GameManager.instance.isDead  && diff.y < -20f) {

				// Index 0 is the first ball; each other leftover is destroyed, and the count label
				// is unparented first if it sits on that ball so it survives.
				for (int i = 1; i < GameManager.instance.InstantiatedBallsInDragAndRelease.Length; i++) {
					if(GameManager.instance.InstantiatedBallsInDragAndRelease[i] != null && GameManager.instance.InstantiatedBallsInDragAndRelease[i] != GameManager.instance.FirstBall)
					 {
						if(GameManager.instance.OnlyNumberOfTextUsed.transform.parent != GameManager.instance.InstantiatedBallsInDragAndRelease[i].transform)
						 {
							Destroy(GameManager.instance.InstantiatedBallsInDragAndRelease[i]);
						 }
						else
						 {
						 	GameManager.instance.OnlyNumberOfTextUsed.transform.parent = null; 
							Destroy(GameManager.instance.InstantiatedBallsInDragAndRelease[i]);
						 }
					 }
				}

				tempNumberOfBalls = GameManager.instance.numberOfBalls;

				GameManager.instance.canDragAndRelease = false;
				GameManager.instance.canDeletePowerUpsNow = false;
				// The volley size; landing coroutines wait until this many balls have reached
				// "Down".
				GameManager.instance.tempLastReleasedNumberOfBalls = tempNumberOfBalls;
				Vector2 finalResult = -diff.normalized * maxSpeed;
				ApplyForce (finalResult);
				// Back to 0 so the first ball to land is recognised by the zero check in
				// MoveTowardsNewXPostion.
				GameManager.instance.ReachedBackToDownAfterRelease = 0;

				if (isFirstBall) {
					DetachNumberText();
				}

				// Spawn origin handed to GameManager for the following balls.
				startPositionForBallPrefab = transform.position;

				StartInstantiating (finalResult);
			}
		}
	}

	public void StartInstantiating(Vector2 dir)
	{
		if(isFirstBall && GameManager.instance.InstantiatedBallsInDragAndRelease[1] == null){
			System.GC.Collect();
			GameManager.instance.canDragAndRelease = false;
			StopCoroutine(GameManager.instance.InstantiateAndGiveforceInDirection(dir,waitTime,startPositionForBallPrefab));
			// The coroutine runs on this component, so deactivating or destroying this ball stops
			// the spawning.
			StartCoroutine(GameManager.instance.InstantiateAndGiveforceInDirection(dir,waitTime,startPositionForBallPrefab));
		}
	}

	public void DetachNumberText()
	{
			GameManager.instance.OnlyNumberOfTextUsed.transform.parent = null; 
	}

	public void ApplyForce(Vector2 dir)
	{
		// Landing disables the collider, so launching must turn it back on.
		gameObject.GetComponent<CircleCollider2D>().enabled = true;
		rigid.AddForce (dir);

	}

	/// <summary>
	/// Runs once per ball that hits "Down": it parks the ball at the shared x, waits for the whole
	/// volley, then either destroys it or promotes it.
	/// </summary>
	IEnumerator MoveTowardsNewXPostion(GameObject obj)
	{
		gameObject.GetComponent<CircleCollider2D>().enabled = false;
		rigid.velocity = Vector2.zero;

			// The counter is still 0 only for the first ball to land, which fixes the x where the
			// arrow, the tank and every later ball gather.
			if(GameManager.instance.ReachedBackToDownAfterRelease == 0)
			 {	
				GameManager.instance.NextFirstBall = obj;
				GameManager.instance.CurrentXPositionForMonster = obj.transform.position.x;
				GameManager.instance.Arrow.transform.position = new Vector2(GameManager.instance.CurrentXPositionForMonster,GameManager.instance.Arrow.transform.position.y);
				GameManager.instance.TankObject.transform.position = new Vector2(GameManager.instance.Arrow.transform.position.x,GameManager.instance.TankObject.transform.position.y);
			 }

			GameManager.instance.ReachedBackToDownAfterRelease++;
			yield return new WaitForSeconds(0.1f);

			// MoveTowards at 25 units per second ends exactly on the target, so the equality test
			// ends the loop.
			while (obj.transform.position.x != GameManager.instance.CurrentXPositionForMonster || obj.transform.position.y != -6.8f) {
			obj.transform.position = Vector3.MoveTowards(obj.transform.position,new Vector3(GameManager.instance.CurrentXPositionForMonster,-6.8f,obj.transform.position.z), 25f * Time.deltaTime);
			yield return null;
			}

		if(GameManager.instance.NextFirstBall != obj)
		{
			
			obj.GetComponent<SpriteRenderer>().enabled = false;
		}
		
		yield return null;

		// Each landed ball waits until all released balls are down, or until aiming is allowed
		// again.
		while (GameManager.instance.ReachedBackToDownAfterRelease != GameManager.instance.tempLastReleasedNumberOfBalls && !GameManager.instance.canDragAndRelease) {
			yield return null;
		}


		// Balls other than the next first ball are removed, freeing the label first if it is
		// parented to them.
		if (obj != GameManager.instance.NextFirstBall) {
			if (GameManager.instance.OnlyNumberOfTextUsed.transform.parent != obj.transform)
			 {
				Destroy (obj);
			}
			else
			{
			 
			 	 	GameManager.instance.OnlyNumberOfTextUsed.transform.parent = null;
					Destroy(obj);
			}
		}


		// Resetting the counter to 0 below makes this test false for coroutines that resume after
		// this one.
		if(GameManager.instance.tempLastReleasedNumberOfBalls == GameManager.instance.ReachedBackToDownAfterRelease )
		{
					
			GameManager.instance.FirstBall = GameManager.instance.NextFirstBall;
			GameManager.instance.FirstBall.GetComponent<Ball>().PositionInArray = 0;
			GameManager.instance.InstantiatedBallsInDragAndRelease[0] = GameManager.instance.FirstBall;
			GameManager.instance.FirstBall.GetComponent<Ball>().isFirstBall  = true;
			GameManager.instance.canDeletePowerUpsNow = true;
			GameManager.instance.ReachedBackToDownAfterRelease = 0;
		    GameManager.instance.IncreaseScore();
			GameManager.instance.OnlyNumberOfTextUsed.transform.parent = GameManager.instance.FirstBall.transform;
			// The label is reparented onto the new first ball at a fixed local offset.
			GameManager.instance.OnlyNumberOfTextUsed.transform.localPosition = new Vector3(-0.3f, 0.9f, 0f);
			GameManager.instance.OnlyNumberOfTextUsed.SetActive(true);
			GameManager.instance.FirstBall.GetComponent<Ball>().SetText();
			// Aiming reopens 0.2 seconds after promotion.
			yield return new WaitForSeconds(0.2f);
			GameManager.instance.canDragAndRelease = true;
		}
	
		yield return null;
		
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		// Pickups are destroyed and counted; breakers and spread balls are handed to their Break
		// component.
		if (col.gameObject.tag == "BallPlus")
		{
			Destroy (col.gameObject);
			GameManager.instance.IncreaseBallCount();
		}
		else if (col.gameObject.tag == "VerticalBreak")
		{
			col.gameObject.GetComponent<Break>().VerticalBreak();
		}
		else if (col.gameObject.tag == "HorizontalBreak")
		{
			col.gameObject.GetComponent<Break>().HorizontalBreak();
		}
		else if(col.gameObject.tag == "Coin")
		{
			Destroy(col.gameObject);
			GameManager.instance.IncreaseNumberOfCoins();
		}
		else if(col.gameObject.tag == "SpreadBall")
		{
			col.gameObject.GetComponent<Break>().CheckForDeleting();
			RandomizeDirectionSpeed();
		}
	}

	public void RandomizeDirectionSpeed()
	{
		rigid.velocity = Vector2.zero;
		// The y component is always 1, so the new direction always points up. Example: x = 1
		// normalizes to about (0.707,0.707), giving a force of about (0.064,0.064).
		diff = new Vector3(Random.Range(-2.5f,2.5f),1f,0f); 
		Vector2 finalResult = diff.normalized * maxSpeed;
		rigid.AddForce (finalResult);
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Hitting "Down" starts the return; other hits except "Boundary" play the hit sound.
		if(col.gameObject.tag == "Down")
		 {
			StartCoroutine(MoveTowardsNewXPostion(gameObject));
		 }
		else if(col.gameObject.tag != "Boundary")
		 {
		 	GameManager.instance.AudioEffect.PlayOneShot(GameManager.instance.BallObjectHitSound,1f);
		 }
	}
}
