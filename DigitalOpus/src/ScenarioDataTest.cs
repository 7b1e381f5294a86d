/*
 * On Start, builds a ScenarioData at turn 2 with twelve SW-facing units and saves it to
 * Assets/test.xml through ScenarioDataHelper. It then loads the file back and logs the seed and
 * each unit's orientation and life, so the XML round trip can be checked by eye in the console.
 */
using UnityEngine;
using GameRules;

public class ScenarioDataTest : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        ScenarioData scenarioData = new ScenarioData();
        scenarioData.CurrentTurn = 2;
        scenarioData.IdCamp = 1;
        scenarioData.RandomSeed = 356463;
        
        // i runs 0 to 11, so life points go from 50 to 61. That lets each reloaded unit be matched
        // to the one saved.
        for (int i = 0; i < 12; i++)
        {
            UnitData unit = new UnitData();
            unit.Orientation = MapOrientation.SW;
            unit.CurrentLifePoint = 50 + i;

            User user = new User();
            user.Country = Nation.British;
            user.UserName = "TestUserAlpha";

            User user2 = new User();
            user2.UserName = "TestUserBeta";

            scenarioData.UnitsList.Add(unit);
        }

        ScenarioDataHelper helper = new ScenarioDataHelper();
        helper.SaveScenarioDataFromXML("Assets/test.xml", scenarioData);

        ScenarioData loadScenarioData = null;
        loadScenarioData = helper.LoadScenarioDataFromXML("Assets/test.xml");
        Debug.Log("random seed " + loadScenarioData.RandomSeed);
        for(int i =0 ; i< loadScenarioData.UnitsList.Count; i++)
            Debug.Log("unit : " + loadScenarioData.UnitsList[i].Orientation + " Current life " + loadScenarioData.UnitsList[i].CurrentLifePoint );

	}
	
	// Update is called once per frame
	void Update () 
    {
	        
	}
}
