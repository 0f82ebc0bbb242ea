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
		card.SetActive(true);
		Engine.Frame();
		sequence.setCurrentChildIndex(1);
		selectable.selected = true;
		Engine.Frame();
		Assert.Equal("SelectionGameObject", card.transform.GetChild(1).GetChild(0).name);
		Assert.Empty(lines);
	}
}
