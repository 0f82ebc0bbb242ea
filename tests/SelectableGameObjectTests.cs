/*
 * Checks that when an ObjectSequence switches picture on a selected card, the highlight named
 * SelectionGameObject is placed under the newly shown picture. Its world x scale must be 2.2 under
 * the card's scale of 2, and nothing may be logged.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using Xunit;

public class SelectableGameObjectTests {

	[Fact]
	public void HighlightFollowsTheSequencesNewPicture(){
		Engine.Reset();
		List<string> lines = new List<string>();
		Engine.Log = lines.Add;
		GameObject card = new GameObject("card");
		card.SetActive(false);
		for(int i = 0; i < 2; i++)
			new GameObject("picture" + i).AddComponent<SpriteRenderer>().transform.SetParent(card.transform, false);
		ObjectSequence sequence = card.AddComponent<ObjectSequence>();
		SelectableGameObject selectable = card.AddComponent<SelectableGameObject>();
		card.transform.localScale = new Vector3(2, 2, 1);
		card.SetActive(true);
		Engine.Frame();
		sequence.setCurrentChildIndex(1);
		selectable.selected = true;
		Engine.Frame();
		Transform selection = card.transform.GetChild(1).GetChild(0);
		Assert.Equal("SelectionGameObject", selection.name);
		Assert.Equal(2.2f, selection.lossyScale.x, 3);
		Assert.Empty(lines);
	}
}
