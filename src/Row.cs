/*
 * Drives either a whole row of breakable blocks or one block within it, depending on the type set
 * in the Inspector. A row of type Instantiate spawns a block prefab at each position and hides a
 * random few. It then fills some of the gaps with item prefabs, and every spawned block gets the
 * row as its Parent. Each block takes its hit count from the current score and is coloured by that
 * count; on a PlayerBall collision it loses a hit and fades toward the next colour, and at zero it
 * asks its parent row to check for remaining blocks before shrinking away. The parent destroys
 * itself once no active block has hits left.
 */
using UnityEngine;
using System.Collections;

public class Row : MonoBehaviour {
	public GameObject Parent;
	public enum RowType {
		None = 0,
		Square = 1,
		TriUpRight = 2,
		TriUpLeft = 3,
		TriDownRight = 4,
		TriDownLeft = 5,
		Instantiate = 6	
	};
	/// <summary>
	/// Instantiate marks the spawner row; Square and the four triangle kinds mark blocks and only
	/// change how the hit number is padded.
	/// </summary>
	public RowType type;
	public TextMesh NumberText;
	public GameObject[] ObjectsInRow;
	public GameObject[] Positions;
	/// <summary>
	/// Filled by InstantiateObjectsInRow with one entry per Positions slot, so its length must be
	/// at least Positions.Length.
	/// </summary>
	public GameObject[] InstantiatedObjectsInRow;
	int HitsLeft;
	public SpriteRenderer SpriteColor;
	public ParticleSystem particle;
	public int currentYPositionNumber;
	int startColorNum;
	/// <summary>
	/// Nextcolor and divisions are set by SetColorOfObstacle and read on every hit to fade toward
	/// the next colour.
	/// </summary>
	public int Nextcolor;
	int divisions;
	int numberOfObjectsInRowInstantiated;

	public GameObject[] Items;

	public GameObject[] InstantiatedItems;
	/// <summary>
	/// Next free slot in InstantiatedItems; raised for each item placed and never reset.
	/// </summary>
	int InstantiatedItemsnumber;

	public bool positionUsedByItem;

	 int randNum;

	/// <summary>
	/// Values already returned by ReturnUniqueNum; entries 0 to 2 are compared against, so the
	/// array needs at least three.
	/// </summary>
	public int[] usedUpnums;
	/// <summary>
	/// Powerups placed in the current SetItems pass, which is also the usedUpnums slot written
	/// next.
	/// </summary>
	int position;
	int uniqueNum;
	// Use this for initialization
	void Start () {
		if (type == RowType.Instantiate) {
			currentYPositionNumber=-1;
			InstantiateObjectsInRow();
			ManageDifficulty();
		}
		else {
			NumberText.gameObject.SetActive(false);
			if(NumberText != null){
				HitsLeft =  GameManager.instance.currentScore;
				// Range(0,10) yields 0 to 9, so only 8 and 9 double the count, a one-in-five
				// chance; a score of 12 then gives 24 hits.
				if(Random.Range(0,10) > 7){
					HitsLeft*=2;
				}
				if(type == RowType.Square) {
					NumberText.text = " " + HitsLeft;
				}
				else if((type == RowType.TriUpRight) || (type == RowType.TriDownRight)) {
					if(HitsLeft<10) {
						NumberText.text = string.Empty + HitsLeft + " ";
					}
					else {
						NumberText.text = string.Empty + HitsLeft;
					}
				}
				else {
					if(HitsLeft<10) {
						NumberText.text = "  " + HitsLeft;
					}
					else {
						NumberText.text = " " + HitsLeft;
					}
				}
			}
			SetColorOfObstacle();
			Obstacle.enabled = true;
			NumberText.gameObject.SetActive(true);
		}
	}
	int tempCount=0;
	public SpriteRenderer Obstacle;
	float changeValue;
	public void SetColorOfObstacle () {
		// Picks a colour band from the hit count: for example, 20 hits gives start colour 0, next
		// colour 3 and divisions 25. At 5 hits or fewer only the start colour is set, so Nextcolor
		// and divisions keep what they held before (zero on a new block).
		if(HitsLeft <= 5) {
			startColorNum = 4;
		}
		else if(HitsLeft >= 6 && HitsLeft<=12) {
			startColorNum=3;
			Nextcolor =4;
			divisions = 15;
		}
		else if (HitsLeft >= 13 && HitsLeft <= 30) {
			startColorNum = 0;
			Nextcolor = 3;
			divisions = 25;
		}
		else if(HitsLeft >= 31 && HitsLeft <=49) {
			startColorNum =1 ;
			Nextcolor =0;
			divisions = 45;
		}
		else if (HitsLeft>=50 && HitsLeft<=70) {
			startColorNum = 2;
			Nextcolor =1;
			divisions = 65;
		}
		else if(HitsLeft >= 71) {
			startColorNum = 5;
			Nextcolor = 2;
			divisions = 80;
		}

		Obstacle.color = GameManager.instance.StartColors[startColorNum];
		NumberText.color = Color.black;
	}
	public void InstantiateObjectsInRow () {
		// A slot gets the first prefab when Range(0,10) gives 5 to 9, half the time; otherwise it
		// gets a random prefab from the whole array, which can also be the first.
		for(int i=0; i<Positions.Length; i++) {
			if(Random.Range(0,10) > 4){
				InstantiatedObjectsInRow[i] = Instantiate(ObjectsInRow[0], Positions[i].transform.position, Quaternion.identity);
			}
			else {
				InstantiatedObjectsInRow[i] = Instantiate(ObjectsInRow[Random.Range(0,ObjectsInRow.Length)], Positions[i].transform.position, Quaternion.identity);
			}
	
			InstantiatedObjectsInRow[i].transform.parent = gameObject.transform;
			// Each prefab must carry a Row so its block can report back to this row through
			// Parent.
			InstantiatedObjectsInRow[i].GetComponent<Row>().Parent = gameObject;
			numberOfObjectsInRowInstantiated ++;
		}
	}
	public void ManageDifficulty () {
		// About 60% of the time 4 to 6 removals are tried, otherwise 1 to 5, because the int Range
		// excludes its upper bound.
		if(Random.Range(0,10) >= 4) {
			randNum = Random.Range(4,7);
		}
		else {
			randNum = Random.Range(1,6);
		}

		for (int i = 0; i < randNum; i++){
			int randomNum = Random.Range(0,InstantiatedObjectsInRow.Length);
			if(InstantiatedObjectsInRow[randomNum].activeInHierarchy) {
				InstantiatedObjectsInRow[randomNum].SetActive(false);
				numberOfObjectsInRowInstantiated--;
			}
			else {
				randomNum = Random.Range(0,InstantiatedObjectsInRow.Length);
				if(InstantiatedObjectsInRow[randomNum].activeInHierarchy) {
					InstantiatedObjectsInRow[randomNum].SetActive(false);
					numberOfObjectsInRowInstantiated--;
				}
			}
		}
		SetItems();
	}

	public void SetItems () {//difficulty route
		// Only when the score exceeds the ball count: one Items[0] goes into the first hidden,
		// unused slot, scanned from the left 40% of the time (Range gives 6 to 9) and from the
		// right otherwise.
		if(GameManager.instance.currentScore > GameManager.instance.numberOfBalls) { 
			if(Random.Range(0,10) > 5) {
				for(int i=0; i<InstantiatedObjectsInRow.Length; i++) {
					if(InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem == false && InstantiatedObjectsInRow[i].activeInHierarchy == false) {
						// Marking the slot keeps later placements in this call from putting a
						// second item on the same gap.
						InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem = true;
						InstantiatedItems[InstantiatedItemsnumber] = Instantiate(Items[0], InstantiatedObjectsInRow[i].transform.position, Quaternion.identity);
						InstantiatedItems[InstantiatedItemsnumber].GetComponent<Break>().Parent = gameObject;
						InstantiatedItems[InstantiatedItemsnumber].transform.parent = gameObject.transform;
						InstantiatedItemsnumber ++;
						break;
					}
				}
			}
			else {
				for(int i=InstantiatedObjectsInRow.Length-1; i>=0; i--) {
					if(InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem == false && InstantiatedObjectsInRow[i].activeInHierarchy == false) {
						InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem = true;
						InstantiatedItems[InstantiatedItemsnumber] = Instantiate(Items[0], InstantiatedObjectsInRow[i].transform.position, Quaternion.identity);
						InstantiatedItems[InstantiatedItemsnumber].GetComponent<Break>().Parent = gameObject;
						InstantiatedItems[InstantiatedItemsnumber].transform.parent = gameObject.transform;
						InstantiatedItemsnumber ++;
						break;
					}
				}
			}
			// A further 50% chance places the last prefab in Items, again scanning from a randomly
			// chosen end.
			if(Random.Range(0,10) >= 5) {
				if(Random.Range(0,10) >= 5) {
						for(int i=0; i<InstantiatedObjectsInRow.Length; i++) {
							if(InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem == false && InstantiatedObjectsInRow[i].activeInHierarchy == false) {
								InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem = true;
								InstantiatedItems[InstantiatedItemsnumber] = Instantiate(Items[Items.Length-1], InstantiatedObjectsInRow[i].transform.position, Quaternion.identity);
								InstantiatedItems[InstantiatedItemsnumber].GetComponent<Break>().Parent = gameObject;
								InstantiatedItems[InstantiatedItemsnumber].transform.parent = gameObject.transform;
								InstantiatedItemsnumber ++;
								break;
							}
						}
				}
				else {
						for(int i=InstantiatedObjectsInRow.Length-1; i>=0; i--) {
							if(InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem == false && InstantiatedObjectsInRow[i].activeInHierarchy == false) {
								InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem = true;
								InstantiatedItems[InstantiatedItemsnumber] = Instantiate(Items[Items.Length-1], InstantiatedObjectsInRow[i].transform.position, Quaternion.identity);
								InstantiatedItems[InstantiatedItemsnumber].GetComponent<Break>().Parent = gameObject;
								InstantiatedItems[InstantiatedItemsnumber].transform.parent = gameObject.transform;
								InstantiatedItemsnumber ++;
								break;
							}
						}
				}
			}
		}
		// Scans the first six slots and places up to three distinct items in hidden, unused gaps;
		// position is reset here and raised by ReturnUniqueNum, and the position < 3 test stops
		// placement after three.
		if(GameManager.instance.currentScore > 2 && Random.Range(0,10) >= 4 ) { //powerups route
			position =0 ;
			for(int i=0; i<6; i++) {
				if(InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem == false && InstantiatedObjectsInRow[i].activeInHierarchy == false && position < 3) {
					InstantiatedObjectsInRow[i].GetComponent<Row>().positionUsedByItem = true;
					InstantiatedItems[InstantiatedItemsnumber] = Instantiate(Items[ReturnUniqueNum(1,Items.Length-1)], InstantiatedObjectsInRow[i].transform.position, Quaternion.identity);
					InstantiatedItems[InstantiatedItemsnumber].transform.parent = gameObject.transform;
					InstantiatedItems[InstantiatedItemsnumber].GetComponent<Break>().Parent = gameObject;
					InstantiatedItemsnumber ++;
				}
			}
		}
	}
	/// <summary>
	/// Draws from min to max-1 until the value differs from the first three entries of usedUpnums,
	/// then records it. Called with 1 and Items.Length-1, it can only return indexes 1 to
	/// Items.Length-2, so that range must hold more values than are already recorded for the loop
	/// to end.
	/// </summary>
	public int ReturnUniqueNum(int min,int max) {
		uniqueNum = Random.Range(min,max);

		while(uniqueNum==usedUpnums[0] || uniqueNum == usedUpnums[1] || uniqueNum == usedUpnums[2]) {
			uniqueNum = Random.Range(min,max);
		}
		usedUpnums[position] = uniqueNum;
		position++;
		return uniqueNum;
	}
	/// <summary>
	/// Called on the spawner row when one of its blocks reaches zero hits; destroying the row also
	/// destroys its child blocks and items.
	/// </summary>
	public void CheckAndDestroy () {
		tempCount=0;
		if(type == RowType.Instantiate) {
			for(int i =0; i <InstantiatedObjectsInRow.Length;i++) {
				// Only blocks still active with hits left count, so a block breaking now does not. Items
				// are not counted.
				if(InstantiatedObjectsInRow[i] != null && InstantiatedObjectsInRow[i].activeInHierarchy == true && InstantiatedObjectsInRow[i].GetComponent<Row>().HitsLeft > 0) {
					tempCount ++;
				}
			}
			if(tempCount == 0) {
				Destroy(gameObject);
			}
			else {
				tempCount=0;
			}
		}
	}
	/// <summary>
	/// The count never drops below zero, and the label is only rewritten while at least one hit
	/// remains, so the last number shows until the block shrinks.
	/// </summary>
	public void DecrementHits () {
		if(HitsLeft > 0) {
			HitsLeft --;
		}
		if(NumberText != null && HitsLeft >= 1) {
			if(type == RowType.Square) {
				NumberText.text = " " + HitsLeft;
			}
			else if((type == RowType.TriUpRight) || (type == RowType.TriDownRight)) {
				if(HitsLeft<10) {
					NumberText.text = string.Empty + HitsLeft + " ";
				}
				else {
					NumberText.text = string.Empty + HitsLeft;
				}
			}
			else {
				if(HitsLeft<10) {
					NumberText.text = "  " + HitsLeft;
				}
				else {
					NumberText.text = " " + HitsLeft;
				}
			}
		}
		if(HitsLeft <= 0) {
			// Relies on Parent having been set by the spawner row in InstantiateObjectsInRow.
			Parent.GetComponent<Row>().CheckAndDestroy();
			StartCoroutine(DestroyAnim());
		}
	}
	IEnumerator DestroyAnim () {
		EnableParticleSystem();
		// MoveTowards lands exactly on zero, so the exact comparison ends the loop; from scale 1
		// at 15 units per second that takes about 0.07 s, and the block is deactivated half a
		// second later.
		while (transform.localScale.x != 0) {
			transform.localScale = Vector3.MoveTowards (transform.localScale, Vector3.zero, 15 * Time.deltaTime);
			yield return null;
		}
		yield return null;
		yield return new WaitForSeconds (0.5f);
		Disable();
	}
	public void EnableParticleSystem () {
		particle.gameObject.SetActive(true);
	}
	public void Disable ()
	{
		this.gameObject.SetActive (false);
	}
	void OnCollisionEnter2D(Collision2D colliderObject) {
		print (string.Empty + colliderObject.gameObject.name);
		if(colliderObject.gameObject.tag=="PlayerBall") {
			// A block with 9 or more hits whose count equals a value in scoreSets gets a fresh
			// colour band before the hit is taken.
			if(HitsLeft>=9) {
				for(int i=0; i<GameManager.instance.scoreSets.Length; i++) {
					if(GameManager.instance.scoreSets[i]==HitsLeft) {
						SetColorOfObstacle();
					}
				}
			}
			DecrementHits();
			// The fade grows as hits fall below divisions: divisions 25 with 19 hits left gives 6,
			// which is a Lerp factor of 0.1 at 60 fps. Color.Lerp clamps the factor to 0..1, so a
			// negative value leaves the colour unchanged.
			changeValue = divisions - HitsLeft;
			Obstacle.color = Color.Lerp(Obstacle.color, GameManager.instance.StartColors[Nextcolor], changeValue * Time.deltaTime);
		}
	}
}
