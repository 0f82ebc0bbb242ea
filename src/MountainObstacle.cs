/*
 * Moves an obstacle linearly to a target, then raises ObstacleMoveDone and destroys itself.
 * killTween stops the move without doing either.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.Events;

public class MountainObstacle : MonoBehaviour {

	public event UnityAction<MountainObstacle> ObstacleMoveDone;

	public void DoMove(Vector3 target, float duration){

		transform.DOMove(target,duration).OnComplete(obstacleDone).SetEase(Ease.Linear);
	}

	public void killTween(){
		transform.DOKill();
	}

	void obstacleDone(){

		if(ObstacleMoveDone != null)
			ObstacleMoveDone(this);
		Destroy(gameObject);
	}
}
