/*
 * Draws a selection highlight around a target sprite, in both edit mode and play mode. The target
 * defaults to this object, or follows an attached ObjectSequence's current child. Each Update
 * compares the target and selected with their last seen values and rebuilds or removes the
 * highlight only on a change. The highlight is a tinted, enlarged clone parented under the target
 * and sorted just behind it. Clearing Selectable forces selected off.
 */
using EduUtils.Visual;
using UnityEngine;


[ExecuteInEditMode]
public class SelectableGameObject : MonoBehaviour
{
    /// <summary>
    /// Green built from 0-255 channel values 10, 120 and 29.
    /// </summary>
    public Color selectionHighlightColor = new Color(10f / 255, 120f / 255, 29f / 255);
    public float selectionScaleSize = 1.1f;
    public bool selected = false;
    public bool Selectable = true;
    public GameObject target;

    /// <summary>
    /// Last seen values, compared in Update so the clone is rebuilt only on a change.
    /// </summary>
    private GameObject oldTarget;
    private bool oldSelectedValue;

    /// <summary>
    /// Serialized but hidden, so the clone reference stays with the object and the clone can still
    /// be destroyed later.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private GameObject selectionGameObject;


    private bool canUpdate = true;
    private bool shouldShowWarning = true;

    void Awake()
    {
        ObjectSequence attachedSequence = gameObject.GetComponent<ObjectSequence>();
        if(!attachedSequence)
        {
            if(target == null)
            {
                target = gameObject;
            }
        }else
        {
            target = attachedSequence.CurrentChild;
            attachedSequence.CurrentChildChanged += attachedSequence_CurrentChildChanged;
        }
    }

    private void attachedSequence_CurrentChildChanged(ObjectSequence objectSequence, uint index)
    {
        target = objectSequence.CurrentChild;
    }

    private void showTargetRendererWarning()
    {
        if(shouldShowWarning)
        {
            Debug.LogWarning("Target does not have a sprite renderer!");
            shouldShowWarning = false;
        }
       
    }

    // Update is called once per frame
    void Update()
    {
        if(!canUpdate) { return; }

        bool targetChanged = false;
        if (oldTarget != target)
        {
            oldTarget = target;
            // A new target re-arms the missing-renderer warning and drops the old target's clone.
            shouldShowWarning = true;
            doDestroy(selectionGameObject);
            targetChanged = true;
        }

        if (target != null)
        {
            // Without a SpriteRenderer the warning is logged once per target and no highlight is
            // made.
            if (target.GetComponent<SpriteRenderer>() == null)
            {
                showTargetRendererWarning();
                return;
            }
            else
            {
                if(!Selectable)
                {
                    selected = false;
                }
            }

            if(selected != oldSelectedValue || targetChanged)
            {
                oldSelectedValue = selected;
                if (selected)
                {
                    if(selectionGameObject != null)
                    {
                        doDestroy(selectionGameObject);
                    }

                    selectionGameObject = Instantiate(target,target.transform.position,target.transform.rotation);
                    selectionGameObject.name = "SelectionGameObject";
                    SelectableGameObject cloneSelectable = selectionGameObject.GetComponent<SelectableGameObject>();
                    // The clone's copy of this component is removed so the clone does not build
                    // highlights of its own.
                    doDestroy(cloneSelectable);
                    SpriteRenderer selectionRenderer = selectionGameObject.GetComponent<SpriteRenderer>();
                    SpriteRenderer targetRenderer = target.GetComponent<SpriteRenderer>();
                    selectionRenderer.sortingLayerID = targetRenderer.sortingLayerID;
                    // One order lower draws the highlight behind the target within the same
                    // sorting layer.
                    selectionRenderer.sortingOrder = targetRenderer.sortingOrder - 1;

                    selectionGameObject.AddComponent<_2dxFX_Color>()._Color = selectionHighlightColor;
                    selectionGameObject.GetComponent<_2dxFX_Color>().CallUpdate();
                    selectionGameObject.transform.parent = target.transform;
                    // Scale is local to the target, so 1.1 makes the clone 10% larger and it shows
                    // as a rim.
                    selectionGameObject.transform.localScale = new Vector3(selectionScaleSize, selectionScaleSize, selectionScaleSize);
                    
                }else
                {
                    doDestroy(selectionGameObject);
                }
            }
        }
    }

    private void doDestroy(UnityEngine.Object toDestroy)
    {
        if(toDestroy == null) { return; }
        // Destroy cannot run in edit mode, so the editor destroys immediately.
        if(Application.isEditor)
        {
            DestroyImmediate(toDestroy);
        }else
        {
            Destroy(toDestroy);
        }
    }
}
