using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using EduUtils.Interface;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Events;

/// <summary>
/// Candy tap-matching game over a grid: columns shift right on a timer, single candies drop into
/// open cells, and tapped same-sprite groups of two or more fly into the bag until its meter
/// reaches the win height.
/// </summary>
public class ReduceCandies : MainGameScript
{
	private TimeCalculator timeCalc = new TimeCalculator( 1f , 0.1f );
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip popFX;
	public GameObject[] candyPrefabs;
	public GameObject[] levels;
	public GridRep grid;
	public GameObject[] bagMeters;
	public ParticleSystemCleaner candyEffectPrefab;
	public ParticleSystemCleaner goodEffectPrefab;
	public Transform Level1BagTop;
	public bool canClick;

	/// <summary>
	/// Four sprite indexes picked once per level; every spawned candy draws one of them, so a level
	/// uses at most four candy kinds.
	/// </summary>
	int[] candyIndexes = new int[ 4 ];
	
	List<GameObject> candiesToRemove;
	
	int currentLevel;
	
	// sound
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip popFXClip;
	SoundClip bgClip;

	// Use this for initialization
	public void Start ()
	{		
		// sound
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		// bg sound
		bgClip = sManager.addSound( bg, "BACKGROUND" );

		// sound fx clips
		goodFXClip = sManager.addSound( goodFX, "SFX" );
		popFXClip = sManager.addSound( popFX, "SFX" );

		// setting up soundarea
		sManager.getLayerByName("BACKGROUND").Volume = 0.126f;

		// play bg music
		sManager.Play( bgClip ).loop = true;

		PutQ();
	}
	
	void PutQ()
	{
		// Assumes the Randomizer hands out values in 1..5 without repeats so the four slots
		// differ; subtracting 1 makes them zero-based sprite indexes.
		Randomizer randomCandies = new Randomizer( 1 , 5 , false );
		for( int i = 0 ; i < candyIndexes.Length ; i++ )
		{
			candyIndexes[ i ] = randomCandies.getRandom() -1;
		}
		
		// setup delays
		float group1Delay = 3f;
		// The second level slows both generators: the column shift from 3 s to 5 s and the single
		// drop from 5 s to 7 s.
		if( currentLevel > 0 )
			group1Delay = 5f;
		float group2Delay = 5f;
		if( currentLevel > 0 )
			group2Delay = 7f;
		
		// Call animation in cycle
		InvokeRepeating( "GenerateCandies" , 0f , group1Delay );
		// single candy genarator
		InvokeRepeating( "GenerateSingleCandy" , group2Delay , group2Delay );
		
		canClick = true;
	}
	
	/*
	 * Generate First group
	 */ 
	void GenerateCandies()
	{
		// destroy previous new columns candies		
		if( !IsEmptyColumn( grid.cols- 1 ) )
		{
			// list of candies to remove when end animation
			List<GameObject> candiesToDestroy = new List<GameObject>();
			
			// move candies out of the last column
			for( int i = 0 ; i < grid.rows ; i++ )
			{
				// A cell holds at most one candy, as its first child; an empty cell has no
				// children.
				if( grid[ i ][ grid.cols - 1 ].transform.childCount > 0 )
				{
					GameObject currentCandy = grid[ i ][ grid.cols - 1 ].transform.GetChild( 0 ).gameObject;
					// Unparented before sliding out so the column counts as empty at once; the
					// object itself is destroyed 0.4 s later, after the 0.3 s slide.
					currentCandy.transform.parent = null;
					candiesToDestroy.Add( currentCandy );
					currentCandy.transform.DOMoveX( currentCandy.transform.position.x + 2f , 0.3f ).SetEase( Ease.Linear );
				}
			}
			if( candiesToDestroy.Count > 0 )
				StartCoroutine( DestroyCandies( candiesToDestroy , 0.4f ) );
		}
		
		// move columns of candies to the next column
		for( int j = grid.cols-2 ; j >=0 ; j-- )
		{
			// Columns are walked from right to left so each candy moves into a cell already
			// vacated during this pass.
			if( !IsEmptyColumn( j ) )
			{
				for( int i = grid.rows-1 ; i >= 0 ; i-- )
				{
					if( grid[ i ][ j ].transform.childCount > 0 )
					{
						GameObject currentCandy = grid[ i ][ j ].transform.GetChild( 0 ).gameObject;
						
						// save coord of next column
						currentCandy.GetComponent<CandyController>().yCoord = j+1;
						currentCandy.transform.parent = grid[ i ][ j+1 ].transform;
						currentCandy.transform.DOLocalMoveX( 0f , 0.3f ).SetEase( Ease.Linear );
					}
				}
			}
		}
		
		// Spawn new candies to first column
		for( int i = 0 ; i < grid.rows ; i++ )
		{
			// Spawned 2 units left of the first column so the slide to local x 0 brings it in from
			// off-grid.
			Vector3 pos = new Vector3( grid[ i ][ 0 ].transform.position.x - 2f , grid[ i ][ 0 ].transform.position.y , grid[ i ][ 0 ].transform.position.z );
			GameObject currentCandy = Instantiate( candyPrefabs[ currentLevel ] , pos , Quaternion.identity );

			CandyController c = currentCandy.GetComponent<CandyController>();
			c.xCoord = i;
			c.yCoord = 0;

			currentCandy.transform.parent = grid[ i ][ 0 ].transform;
			
			// Start listen mouse
			currentCandy.GetOrAddComponent<MouseEventSystem>().MouseEvent += CandyClicked;

			// Change sprite for candy
			currentCandy.GetComponent<ObjectSequence>().setCurrentChildIndex( candyIndexes[ Random.Range( 0 , 4 ) ] );

			currentCandy.transform.DOLocalMoveX( 0 , 0.3f ).SetEase( Ease.Linear );
		}
	}
	
	/*
	 * Generate second group.
	 * Generate single candy
	 */ 
	void GenerateSingleCandy()
	{
		// if the top row is full
		// than reject generation
		bool topRowFull = true;
		// Row 0 of columns 1 and up is checked; column 0 is left out since the column generator
		// refills it.
		for( int i = 1 ; i < grid.cols ; i++ )
			if( grid[ 0 ][ i ].transform.childCount == 0 )
			{
				// The flag is cleared as soon as one empty top cell is found, so generation
				// continues; it stays true only when every checked top cell is filled.
				topRowFull = false;
				break;
			}
		
		// exit
		if( topRowFull ) return;

		// calc column
		int yCol = 1;
		int xRow = grid.rows - 1;
		// The lower bound of 2 with the later minus 1 keeps column 0 from being chosen for a drop.
		Randomizer columnRandom = new Randomizer( 2 , grid.cols , false );
		do{
			yCol = columnRandom.getRandom() - 1;
			// Loops until a column with space is found; the check above guarantees one of columns
			// 1 and up has an empty top cell.
			xRow = HasColumnSpace( yCol );
			
		}
		while( xRow == -1 );		
		
		// Starts 2 units above the top cell of the chosen column and falls to the lowest empty
		// cell.
		Vector3 pos = new Vector3( grid[ 0 ][ yCol ].transform.position.x , grid[ 0 ][ yCol ].transform.position.y + 2 , grid[ 0 ][ yCol ].transform.position.z );
		GameObject currentCandy = Instantiate( candyPrefabs[ currentLevel ] , pos , Quaternion.identity );
		
		CandyController c = currentCandy.GetComponent<CandyController>();
		c.xCoord = xRow;
		c.yCoord = yCol;
		
		// Start listen mouse
		currentCandy.GetOrAddComponent<MouseEventSystem>().MouseEvent += CandyClicked;

		// Change sprite for candy
		currentCandy.GetComponent<ObjectSequence>().setCurrentChildIndex( candyIndexes[ Random.Range( 0 , 4 ) ] );
		
		currentCandy.transform.parent = grid[ xRow ][ yCol ].transform;
		
		// The fall time depends on distance, so longer drops take longer.
		float timeToAnim = timeCalc.calcTime( currentCandy.transform.position , grid[ xRow ][ yCol ].transform.position );
		currentCandy.transform.DOLocalMoveY( 0 , timeToAnim ).SetEase( Ease.Linear );
	}
	
	/// <summary>
	/// Returns the lowest empty row in column j, scanning from the bottom, or -1 when the column is
	/// full.
	/// </summary>
	int HasColumnSpace( int j )
	{
		int emptyRow = -1;
		for( int k = grid.rows - 1 ; k >= 0 ; k-- )
		{
			if( grid[ k ][ j ].transform.childCount == 0 )
			{
				emptyRow = k;
				break;
			}	
		}
		return emptyRow;
	}
	
	IEnumerator DestroyCandies( List<GameObject> candiesToDestroy , float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		
		foreach( GameObject go in candiesToDestroy )
			Destroy( go );
	}
	
	bool IsEmptyColumn( int j )
	{
		bool isEmpty = true;
		
		// The column is empty when none of its cells holds a candy.
		for( int i = 0 ; i < grid.rows ; i++ )
		{
			if( grid[ i ][ j ].transform.childCount > 0 )
			{
				isEmpty = false;
				break;
			}
		}
		
		return isEmpty;
	}
	
	void CandyClicked( GameObject target , MouseEventType type )
	{
		// Clicks are ignored while a level transition or the end of the game is running.
		if( type != MouseEventType.MouseDown || !canClick ) return; // only mouse down
		
		// A fresh list on each click; CheckNeighbours fills it recursively.
		candiesToRemove = new List<GameObject>();
		
		// find neighbours
		CheckNeighbours( target );
				
		// Does this candies more than 1?
		if( candiesToRemove.Count > 1 )
		{			
			// play sound
			sManager.Play( popFXClip );
			
			// destroy
			foreach( GameObject go in candiesToRemove )
			{
				// remove child for cleaning previous column
				go.transform.parent = null;

				// change sorting layer for flight to bag
				go.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground9";
				
				// animation to bag
				float timeToGo = timeCalc.calcTime( go.transform.position , Level1BagTop.position ) / 2f;

				// The flight to the bag takes half the distance-based time; the shrink and drop
				// then start after it.
				go.transform.DOMove( Level1BagTop.position , timeToGo ).SetEase( Ease.Linear );
				
				// destroy animation
				go.transform.DOMoveY( Level1BagTop.position.y - 3 , 0.4f ).SetEase( Ease.Linear ).SetDelay( timeToGo );
				go.transform.DOScale( Vector3.zero , 0.4f ).SetEase( Ease.Linear ).SetDelay( timeToGo );
				// The meter grows only when this coroutine runs, so the win check below reads the
				// meter before the current group has landed.
				StartCoroutine( DestroyCandyInBag( go , timeToGo + 0.4f ) );
			}					
			
			// check Win state
			if( bagMeters[ currentLevel ].transform.localScale.y >= 0.97f )
			{
				// play sound
				sManager.Play( goodFXClip );
				
				// next level or end of game
				if( currentLevel == 0 )
				{
					// Stops both generators before the level change; GoodEffectDone restarts them
					// through PutQ.
					CancelInvoke();
					Debug.Log("LEVEL 1 COMPLETE");
					canClick = false;
					Instantiate( goodEffectPrefab , new Vector3(Level1BagTop.position.x, Level1BagTop.position.y - 5 , Level1BagTop.position.z  ), Quaternion.identity ).ParticleSystemDone += GoodEffectDone;
				}
				else
					EndGame();
			}else
				Invoke( "MoveCandiesDown" , 0.1f );
		}
		
	}

	/// <summary>
	/// Runs once the win particles finish: it clears every cell, switches level objects and starts
	/// generation again.
	/// </summary>
	void GoodEffectDone(ParticleSystemEvent target)
	{
		// clean 
		for( int i = 0 ; i < grid.rows ; i++ )
		{
			for( int j = 0 ; j < grid.cols ; j++ )
			{
				if( grid[ i ][ j ].transform.childCount > 0 )
				{
					GameObject currentCandy = grid[ i ][ j ].transform.GetChild( 0 ).gameObject;
					currentCandy.transform.parent = null;
					Destroy( currentCandy );
				}
			}
		}

		// disable current level
		levels[ currentLevel ].SetActive( false );
		// enable next level
		++currentLevel;
		// Assumes levels has an entry at currentLevel + 1; only level 0 takes this path.
		levels[ currentLevel ].SetActive( true );

		PutQ();
	}

	void EndGame()
	{
		CancelInvoke();
		Debug.Log("END GAME GOOD");
		canClick = false;

		// notify system
		this.die( 1 );
	}
	
	/// <summary>
	/// Each landed candy adds 0.008 to the meter's y scale, capped at 1.02. The win threshold is
	/// 0.97.
	/// </summary>
	IEnumerator DestroyCandyInBag( GameObject candy , float waitTime )
	{
		// The candy goes to the bag of the level it was taken in, even when it lands after the
		// level has changed.
		int level = currentLevel;
		yield return new WaitForSeconds( waitTime );
		
		Destroy( candy );
		
		// make effect
		Instantiate( candyEffectPrefab , new Vector3(Level1BagTop.position.x, Level1BagTop.position.y - 1.5f , Level1BagTop.position.z  ), Quaternion.identity );
		
		// increment bag
		bagMeters[ level ].transform.localScale = new Vector3( bagMeters[ level ].transform.localScale.x  , bagMeters[ level ].transform.localScale.y + 0.008f , bagMeters[ level ].transform.localScale.z );
		if( bagMeters[ level ].transform.localScale.y > 1.02f )
			bagMeters[ level ].transform.localScale = new Vector3( bagMeters[ level ].transform.localScale.x  , 1.02f , bagMeters[ level ].transform.localScale.z );
	}
	
	/// <summary>
	/// Flood fill over the four orthogonal neighbours with the same sprite index. The list doubles
	/// as the visited set, so each candy is added only once.
	/// </summary>
	void CheckNeighbours( GameObject target )
	{
		// add
		candiesToRemove.Add( target );
			
		// xCoord is the row and yCoord is the column, matching grid[row][col].
		CandyController t = target.GetComponent<CandyController>();
		ObjectSequence os = target.GetComponent<ObjectSequence>();
			
		// negative direction for x
		if( t.xCoord-1 >= 0 )
		{
			if( grid[ t.xCoord-1 ][ t.yCoord ].transform.childCount > 0 )
			{
				GameObject neighbour = grid[ t.xCoord-1 ][ t.yCoord ].transform.GetChild(0).gameObject;
				if( !candiesToRemove.Contains( neighbour ) )
					if( neighbour.GetComponent<ObjectSequence>().CurrentChildIndex == os.CurrentChildIndex )
						CheckNeighbours( neighbour );
			}
		}
		
		// positive direction for y
		if( t.yCoord+1 < grid.cols )
		{
			if( grid[ t.xCoord ][ t.yCoord+1 ].transform.childCount > 0 )
			{
				GameObject neighbour = grid[ t.xCoord ][ t.yCoord+1 ].transform.GetChild(0).gameObject;
				if( !candiesToRemove.Contains( neighbour ) )
					if( neighbour.GetComponent<ObjectSequence>().CurrentChildIndex == os.CurrentChildIndex )
						CheckNeighbours( neighbour );
			}
		}
			
		// positive direction for x
		if( t.xCoord+1 < grid.rows )
		{
			if( grid[ t.xCoord+1 ][ t.yCoord ].transform.childCount > 0 )
			{
				GameObject neighbour = grid[ t.xCoord+1 ][ t.yCoord ].transform.GetChild(0).gameObject;
				if( !candiesToRemove.Contains( neighbour ) )
					if( neighbour.GetComponent<ObjectSequence>().CurrentChildIndex == os.CurrentChildIndex )
						CheckNeighbours( neighbour );
			}
		}
		
		// negative direction for y
		if( t.yCoord-1 >= 0 )
		{
			if( grid[ t.xCoord ][ t.yCoord-1 ].transform.childCount > 0 )
			{
				GameObject neighbour = grid[ t.xCoord ][ t.yCoord-1 ].transform.GetChild(0).gameObject;
				if( !candiesToRemove.Contains( neighbour ) )
					if( neighbour.GetComponent<ObjectSequence>().CurrentChildIndex == os.CurrentChildIndex )
						CheckNeighbours( neighbour );
			}
		}
	}
	
	/// <summary>
	/// Gravity pass: each candy above the bottom row moves to the lowest empty cell below it in its
	/// column. Bottom rows are handled first, so cells freed by one move can be filled by candies
	/// higher up.
	/// </summary>
	void MoveCandiesDown()
	{
		// first collect all target candies
		List<GameObject> targetCandies = new List<GameObject>();
		for( int j = grid.cols-1 ; j >= 0 ; j-- )
		{
			for( int i = grid.rows - 2 ; i >= 0 ; i-- )
			{
				if( grid[ i ][ j ].transform.childCount > 0 )
				{
					int newXCoords = GetNewXCoord( i , j );
					// check if this candy need to be change position
					if( newXCoords >= 0 )
					{
						// get child
						GameObject candy = grid[ i ][ j ].transform.GetChild( 0 ).gameObject;
						// add to collector
						targetCandies.Add( candy );
						// change parent
						candy.transform.parent = grid[ newXCoords ][ j ].transform;
						// save new coords
						candy.GetComponent<CandyController>().xCoord = newXCoords;
					}
				}
			}
		}
		// move candies to down
		foreach( GameObject candy in targetCandies )
		{
			// The fall time scales with the local distance to the new cell centre.
			float timeToMove = timeCalc.calcTime( candy.transform.localPosition , Vector3.zero );
			candy.transform.DOLocalMoveY( 0 , timeToMove ).SetEase( Ease.Linear );
		}		
	}
	
	/// <summary>
	/// Returns the lowest empty row below row i in column j, or -1 when every cell below is filled.
	/// </summary>
	int GetNewXCoord( int i , int j )
	{
		int newXPos = -1;
		for( int shift = grid.rows - 1 ; shift >= i + 1 ; shift -- )
		{
			if( grid[ shift ][ j ].transform.childCount == 0 )
			{
				newXPos = shift;
				break;
			}
		}
		return newXPos;
		
	}
}
