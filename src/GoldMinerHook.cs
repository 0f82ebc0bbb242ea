/*
 * Moves the hook through three states each frame: swinging between rotation limits, shooting by
 * growing the rope's y scale until the rope end is maxHookDistance from this transform, and
 * reeling back until within minHookDistance. GoldMiner starts shots and reads hookTarget; the hook
 * goes back to swinging on its own only when it returns empty.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Visual;

public class GoldMinerHook : ColliderEventSystem
{
    public Transform rope;
    public Transform ropeEnd;

    public Transform hook;

    public Transform hookTarget;
    /// <summary>
    /// Both distances are measured from this transform to ropeEnd.
    /// </summary>
    public float minHookDistance = 1.4692f;
    public float maxHookDistance = 7f;
    public float relativeRopeGrowSpeed = 0.1f;

    public float relativeRopeRotationSpeed = 1;
    public float minRotation;
    public float maxRotation;

    public bool isShooting;
    public bool isRotating = true;
    public bool isComingBack;

    void Update()
    {
        if(isRotating)
        {
            doRotation();
        }
        else
        {
            if(isShooting)
            {
                doShoot();
            }
            else
            {
                if(isComingBack)
                {
                    doComeBack();
                }
            }
        }
    }

    private void doComeBack()
    {
        if(Vector3.Distance(ropeEnd.position,transform.position) >= minHookDistance)
        {
            hook.GetChild(0).transform.setLocal2DRotation(0);
            hook.GetChild(1).transform.setLocal2DRotation(0);
         
            Vector3 ropeScale = rope.localScale;
            {
                if (hookTarget.childCount == 0)
                {
                    ropeScale.y -= relativeRopeGrowSpeed * Time.deltaTime;
                }else
                {
                    GoldMinerItem item = hookTarget.GetChild(0).gameObject.GetComponent<GoldMinerItem>();
                    // A carried item slows the reel: the speed is divided by speedModif, so the
                    // default 2 halves it.
                    ropeScale.y -= relativeRopeGrowSpeed/ item.speedModif * Time.deltaTime;
                }
               
            }
            rope.localScale = ropeScale;
            hook.position = ropeEnd.position;

        }else
        {
            isComingBack = false;
            if(hookTarget.childCount == 0)
            {
                // With an item attached, isRotating stays false and GoldMiner restarts the swing.
                isRotating = true;
            }
        }
    }

    private void doShoot()
    {
        if(Vector3.Distance(ropeEnd.position,transform.position) <=maxHookDistance)
        {
            Vector3 ropeScale = rope.localScale;
            {
                ropeScale.y += relativeRopeGrowSpeed * Time.deltaTime;

            }
            rope.localScale = ropeScale;
            hook.position = ropeEnd.position;
            hook.GetChild(0).transform.setLocal2DRotation(-45);
            hook.GetChild(1).transform.setLocal2DRotation(45);
        }else
        {
            // Full reach without a catch: the hook reels back empty.
            isShooting = false;
            isComingBack = true;
        }
    }

    private void doRotation()
    {
        float rotation = transform.eulerAngles.z;
        if (rotation < 0)
        {
            rotation = rotation.normalRotation();
        }
        if(relativeRopeRotationSpeed < 0)
        {
        
            // Angles are read in 0..360, so minRotation is given above 180 and maxRotation below
            // it; e.g. 300 and 60 swing between -60 and 60 degrees.
            if(rotation <= minRotation && rotation > 180)
            {
                relativeRopeRotationSpeed *= -1;
            }

        }else
        {
          
            if(rotation >= maxRotation && rotation < 180)
            {
                relativeRopeRotationSpeed *= -1;
            }
        }
        rotation += relativeRopeRotationSpeed * Time.deltaTime;
        Vector3 nextRotation = this.transform.eulerAngles;
        nextRotation.z = rotation;
        this.transform.eulerAngles = nextRotation;
        // Keeps both claw pieces closed while swinging.
        hook.GetChild(0).transform.setLocal2DRotation(0);
        hook.GetChild(1).transform.setLocal2DRotation(0);
    }

    private float denormalizeRotation(float rot)
    {
        if( rot < 180)
        {
            return rot;
        }else
        {
            // e.g. 300 becomes 60.
            return 360-rot;
        }
    }
}
