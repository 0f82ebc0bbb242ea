/*
 * Base component for board pieces: Crush reads and sets these flags to move, match and remove each
 * piece, and calls the abstract hooks for selection, explosion and leaving the bottom row.
 */
using UnityEngine;
using EduUtils.GameUtil;

public abstract class CrushCandyElement : MonoBehaviour
{
    public GridPoint position;
    public bool matchable = false;
    public bool movable = false;
    public int type;
    /// <summary>
    /// Cell the piece is heading to; Crush moves it whenever this differs from position.
    /// </summary>
    public GridPoint target;
    public bool isFalling = false;
    public bool isBlocking = false;
    public bool willMoveToMatch = false;
    public abstract void Explode();
    public abstract void Selected();
    public abstract void UnSelected();
    public abstract bool BottomedOut();

    public override string ToString()
    {
        return "Type=" + this.type + " Location=" + position.ToString();
    }
}
