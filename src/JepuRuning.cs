/*
 * Drives a side-scrolling runner. LateUpdate pushes the character right at a fixed speed, while
 * Update reads jump input, keeps the camera at its starting offset, and checks for a fall or for
 * reaching the end. Fire pickups fill a stack of collected fireballs, and hitIce spends one to
 * melt an ice block; without one, hitting ice costs a life. The dead and stopped flags gate input
 * and movement. Losing a life respawns the runner at the last flag passed, running out ends the
 * game badly, and passing x 174 plays a final run and ends it well.
 */
using System.Collections.Generic;
using EduUtils.Interface;
using EduUtils.Util;
using EduUtils.Sound;
using UnityEngine;
using DG.Tweening;

public class JepuRuning : MainGameScript
{
     public float speed = 3;
     public AudioClip bgSound, jumpFxSound, pickupFxSound, fireFxSound, badFxSound;
     public EduUtils.GameUtil.LifeHUD lifeHUD;
     public Animator horik;
     public GameObject poofEffect;
     public GameObject goodEffect;
     public float jumpForce;
     public GameObject groundHolder;
     [ReadOnly]public float cameraOffset;
     [ReadOnly] public bool dead = false;
     [ReadOnly] public bool stopped = false;
     public GameObject[] iceBlocks;
     public GameObject[] flags;
   
     public GameObject horikFireBreath;
     public GameObject[] collectedFireBalls;
     public GameObject[] fireBalls;
     /// <summary>
     /// Index of the top filled slot in collectedFireBalls; -1 means none are held, so the count is
     /// this value plus one.
     /// </summary>
     private int currentCollectedFireBallIndex = -1;
     private Collider2D[] grounds;
     private Rigidbody2D body;
    [ReadOnly] public bool canClick = false;
    private GameObject currentIceStop;
    private bool canJump = true;
    private List<GameObject> alreadyFallen = new List<GameObject>();
    private EduUtils.Visual.TimeCalculator timeCalc = new EduUtils.Visual.TimeCalculator(1, 0.1f);
    private SoundManager sManager;
    private SoundClip jumpFXClip, pickupFXClip, fireFXClip, badFXClip, bgClip;
    // Start is called before the first frame update
    void Start()
    {
       SoundManager.reset();
        this.sManager = SoundManager.getInstance();
        this.bgClip = sManager.addSound(bgSound, "BACKGROUND");
        this.jumpFXClip = sManager.addSound(jumpFxSound, "SFX");
        this.pickupFXClip= sManager.addSound(pickupFxSound, "SFX");
        this.fireFXClip=sManager.addSound(fireFxSound, "SFX");
        this.badFXClip =sManager.addSound(badFxSound, "SFX");
        sManager.getLayerByName("BACKGROUND").Volume = 0.126f;
        sManager.Play(bgClip).loop = true;
        grounds = groundHolder.GetComponentsInChildren<Collider2D>();
        // Horizontal distance from the camera to the runner at start; Update keeps it constant, so
        // the camera follows on x only.
        cameraOffset = Camera.main.transform.position.x - horik.gameObject.transform.position.x;
        body = horik.gameObject.GetComponent<Rigidbody2D>();
    }
    void addJumpForce()
    {
        // canJump is cleared here and restored by backToWalk, which JumpDetect calls on landing,
        // so a second jump cannot start in mid-air.
        if(canJump)
        {
             body.AddForce(new Vector2(0, jumpForce));
            Debug.Log("jump");
            this.sManager.Play(jumpFXClip);
            horik.Play("jump_horik");
            canJump = false;
        }
     
    }
   public void backToWalk()
   {
       // Ignored while dead, so a collision during a fall or hit cannot restart running.
       if(dead)
       return;
        horik.Play("running_horik");
        canJump = true;
   }
   bool grounded()
   {
       foreach(Collider2D c in grounds)
       {
           if( horik.gameObject.GetComponentInChildren<PolygonCollider2D>().IsTouching(c))
           {
               return true;
           }
       }
       
       return false;
   }
   
   public void hitIce(GameObject curIce)
   {
       if(currentCollectedFireBallIndex>-1)
       {
            // If the runner is above y -3.06 at the ice, it is tweened down to that height, over a
            // time timeCalc derives from the distance.
            if(horik.transform.position.y>-3.06)
            {
                float flyTime = timeCalc.calcTime(horik.transform.position, new Vector3(horik.transform.position.x, -3.06f, horik.transform.position.z));
                 horik.transform.DOMoveY(-3.06f,flyTime).SetEase(Ease.Linear);
            }

           
            horik.Play("idle_horik");
            // One fireball is spent: its icon is hidden and the index drops, for example from 1 to
            // 0, leaving one in stock.
            collectedFireBalls[currentCollectedFireBallIndex].SetActive(false);
            currentCollectedFireBallIndex--;
            // The ice collider is disabled straight away, and again in putQ.
            curIce.GetComponent<BoxCollider2D>().enabled = false;
            // Kinematic with no velocity keeps physics from moving the runner while it stands
            // breathing fire.
            horik.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
            body.velocity = Vector2.zero;
            horikFireBreath.SetActive(true);
            this.sManager.Play(fireFXClip);
            // curIce must be in iceBlocks; otherwise IndexOf gives -1 and the fade line cannot
            // index the array.
            int indexOfIce = System.Array.IndexOf(iceBlocks, curIce);
            iceBlocks[indexOfIce].GetComponent<SpriteRenderer>().DOFade(0,0.5f).SetEase(Ease.Linear).SetDelay(0.3f);
            currentIceStop = curIce;
            // After one second, putQ hides the breath, resumes running and allows clicks.
            Invoke("putQ",1f);
       }
       else
       {
            // Without fireballs the hit counts as a death: dead and stopped freeze input and
            // velocity, then a remaining life respawns the runner after 0.5 s, or the game ends as
            // BAD.
            stopped = true;
            horik.Play("bad_horik");
            dead = true;
            if(this.lifeHUD.decreaseLifes()>0)
            {
                this.sManager.Play(badFXClip);
                Invoke("replayFromBegining",0.5f);
            }
            else
            {
                Debug.Log("END GAME BAD");
                canClick = false;
                die(GameState.BAD);
            }
           
       }
   }

   public void hitFire(GameObject curFire)
   {
        this.sManager.Play(pickupFXClip);
        // The index is raised before use, so the first pickup fills slot 0; collectedFireBalls
        // needs a slot for every pickup.
        currentCollectedFireBallIndex ++;
        collectedFireBalls[currentCollectedFireBallIndex].SetActive(true);
        curFire.SetActive(false);
   }
   void putQ()
   {
       horikFireBreath.SetActive(false);
        currentIceStop.GetComponent<BoxCollider2D>().enabled = false;
        continueTravel();
        canClick = true;

   }


   void continueTravel()
   {
       stopped=false;
       horik.Play("running_horik");
       // Restores the dynamic body that hitIce made kinematic.
       horik.gameObject.GetComponent<Rigidbody2D>().isKinematic =false;
   }
   void Update()
   {
       if(dead)
       return;
        if (!stopped)
        {
            
            // Any mouse button or Space starts a jump, but only while not stopped.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.Space))
            {
                addJumpForce();
                
            }
        }
        // The camera still follows while stopped, but not once dead, because of the early return
        // above.
        Camera.main.transform.position = new Vector3(horik.gameObject.transform.position.x+cameraOffset, Camera.main.transform.position.y,Camera.main.transform.position.z);

        // Falling below y -3.4 costs a life. Setting dead at once lets the early return stop this
        // check repeating each frame until the respawn.
        if (body.transform.position.y < -3.4f)
        {
           
            horik.Play("fall_horik");
            dead = true;
            if(this.lifeHUD.decreaseLifes()>0)
            {
                this.sManager.Play(badFXClip);
                Invoke("replayFromBegining", 0.5f);
            }
            else
            {
                Debug.Log("END GAME BAD");
                canClick = false;
                die(GameState.BAD);
            }
        }
        // Crossing x 174 ends the level: dead and stopped block input, velocity and the checks
        // above, leaving finalRun's tween in control.
        if (body.transform.position.x > 174)
        {
            dead = true;
            stopped = true;
            finalRun();
        }
   }
   void finalRun()
   {
       // Snaps the runner to ground height and tweens it to x 191 over 2.3 s; endGameGood is
       // invoked at 2.35 s, just after the tween ends.
       body.transform.position = new Vector3(body.transform.position.x,-3.208706f,0);
       horik.Play("running_horik");
       body.transform.DOMove(new Vector3(191, body.transform.position.y, 0), 2.3f).SetEase(Ease.Linear);
       Invoke("endGameGood",2.35f);
        
   }
   void endGameGood()
   {
        Debug.Log("GOOD END");
        horik.Play("idle_horik");
        die(GameState.GOOD);
       
       
   }
   void replayFromBegining()
   {
       Debug.Log("restart");
       // Respawns at the flag whose segment contains the runner's x, at height -3.17. For flags at
       // 10, 50 and 90 and a runner at 60, it returns to 50; past the last flag it returns to the
       // last one. A runner left of the first flag matches no case and stays dead.
       for(int i =0;i<flags.Length;i++)
       {
           if(i+1<flags.Length)
           {
                if(horik.gameObject.transform.position.x>flags[i].transform.position.x && horik.gameObject.transform.position.x<flags[i+1].transform.position.x)
                {
                     horik.transform.position = new Vector3(flags[i].transform.position.x, -3.17f,0);
                    dead = false;
                    canJump = true;
                    continueTravel();
                    if(!alreadyFallen.Contains(flags[i]))
                    {
                        alreadyFallen.Add(flags[i]);
                    }
                }
           }
           else
           {
               if(horik.gameObject.transform.position.x>flags[flags.Length -1].transform.position.x)
               {
                   
                    horik.transform.position = new Vector3(flags[flags.Length -1].transform.position.x, -3.17f,0);
                    dead = false;
                    canJump = true;
                    continueTravel();
                    if(!alreadyFallen.Contains(flags[i]))
                    {
                        alreadyFallen.Add(flags[i]);
                    }
               }
           }
       }
   }
    void LateUpdate()
    {
        if(dead)
       return;
        if (!stopped)
        {
            // Horizontal velocity is forced to speed each frame while physics keeps the vertical
            // part, and rotation is clamped to ±25 degrees so the runner cannot tip over.
            body.velocity = new Vector2(speed, body.velocity.y);
            body.rotation = Mathf.Clamp(body.rotation, -25, 25);
        }
    }
}
