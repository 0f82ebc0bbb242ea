/*
 * Supplies board elements: random candy prefabs, plus each tool prefab in turn once enough
 * elements have been handed out. Awake must run first, to reset the tool counter shared with
 * BrarilinCrushElement and to build the randomizer.
 */
using UnityEngine;
using EduUtils.GameUtil;

[System.Serializable]
public class BrarilinCandyGenerator : ICandyGenerator
{
    private const int toGiveBeforeTool = 50;

    public CrushCandyElement[] candiePrefabs;
    public CrushCandyElement[] toolPrefabs;

    public void Awake()
    {
        BrarilinCrushElement.bottomedOutTools = 0;
        candyRandom = new Randomizer(1, candiePrefabs.Length, false);
    }

    public int given, toolsGiven;
    private Randomizer candyRandom;

    public override CrushCandyElement getElement()
    {
        // Tools appear only when given is a multiple of 50 above 100, so at given 150, 200, 250
        // and so on, until every tool prefab has been used.
        if(given%toGiveBeforeTool==0 && given>100 && toolsGiven < toolPrefabs.Length)
        {
            toolsGiven += 1;
            given += 1;
            return toolPrefabs[toolsGiven-1];
        }
        else
        {
            given += 1;
            if (!candyRandom.randomRule.hasNumbersLeft())
            {
                candyRandom.randomRule.Reset();
            }
            // One is subtracted from the randomizer's value to index candiePrefabs.
            return candiePrefabs[candyRandom.getRandom(false) - 1];
        }
    }
}
