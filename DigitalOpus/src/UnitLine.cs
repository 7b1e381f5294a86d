/*
 * Provides two pieces of a Flash-style UI. UnitLine is a clickable row that shows a text from the
 * scenario parameters; clicking it places, swaps or replaces a single debug unit stack at grid
 * cell (0,0). GuiUniSWF is a base MonoBehaviour for UI pages. Its Load records the root clip's
 * resting position and hides the clip. ShowAnimation and HideAnimation then slide and fade the
 * root relative to that position, and m_animationIsRunning stays true until the tween's completion
 * callback fires. m_root must be assigned before Load is called.
 */
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.tweener;
using pumpkin.text;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class UnitLine : WBMovieClipOptimized
{
    private string m_excelId;
    private GameRules.StackLogic m_lastDisplayedStack;

    public UnitLine(string unitPanelClipName, string excelId) : base(unitPanelClipName)
    {
        WBParametersData parameters = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ParametersData;
        x = 0;
        y = 0;
        gotoAndStop(1);
        m_excelId = excelId;
        MovieClip box = getChildByName("Box") as MovieClip;

        box.addEventListener(MouseEvent.CLICK, UnitDetailsClick);

        TextField line = getChildByName("Line") as TextField;
        // The row label is read from column 7 of this row's parameter entry.
        line.text = parameters.GetParameterString(excelId, 7);
    }
    /// <summary>
    /// This field is static, so every UnitLine row acts on the same single stack, and that stack
    /// outlives any one row.
    /// </summary>
    static StackLogic stack = null;

    private void UnitDetailsClick(CEvent mouseEvent)
    {
        WBParametersData parameters = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ParametersData;
        ScenarioLogic scenariologic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        UnitManager unitManager = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager;
        UnitData unit = new UnitData();
        unit.ExcelId = m_excelId;
        // When column 8 of this row's parameters is "0", the click does nothing. The check happens
        // before anything is registered in the scenario.
        if (parameters.GetParameterString(m_excelId, 8).Equals("0"))
        {
            return;
        }
        unit.StartingTurn = 0;
        int overRefreshLevel = 10;
        int  refreshLevel = 10;
        // The starting life points come to 10 + 10 = 20.
        unit.CurrentLifePoint = overRefreshLevel + refreshLevel;
        unit.Fatigue = 0.5f;
        unit.IsAvailable = true;

        // On the first click from any row, a new stack is built on hexagon (0,0). It is linked
        // back to that hexagon, and the unit is registered in both the scenario unit list and the
        // unit manager.
        if (stack == null)
        {

            unit.Orientation = MapOrientation.NW;
            stack = new StackLogic(scenariologic, scenariologic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(0, 0)));
            stack.AddUnit(unit);
            stack.CurrentOccupiedHexagon.StackLogic = stack;
            scenariologic.ScenarioDatas.UnitsList.Add(unit);

            unitManager.AddNewStack(stack);
            Debug.Log("create stack");
           
        }
        else if (stack.GetUnitFaction(unit) != stack.GetStackFaction())
        {//ATTACK
            // For a unit of a different faction, the old stack is torn down completely before
            // anything new is built: its ZOC, its hexagon link, its scenario entries and its
            // visual are all removed. A new stack then takes the same hexagon.
            WBGameSceneManager.GetSceneManager().m_actionManager.DebugResetState();
            stack.RemoveZoc();
            stack.CurrentOccupiedHexagon.StackLogic = null;


            // Only the first unit of the old stack is taken out of the scenario unit list.
            scenariologic.ScenarioDatas.UnitsList.Remove(stack.Units[0]);
            scenariologic.Stacks.Remove(stack);

            // The visual must be looked up before the dictionary entry is removed, because the
            // lookup needs that entry.
            UnitStack uStack = unitManager.UnitStacks[stack].GetComponent<UnitStack>();
            unitManager.UnitStacks.Remove(stack);
            uStack.Destroy();
            stack = null;
            scenariologic.EndImpulsion();
            scenariologic.StartNewImpulsion();
            stack = new StackLogic(scenariologic, scenariologic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(0, 0)));
            stack.CurrentOccupiedHexagon.StackLogic = stack;
            stack.AddUnit(unit);

            scenariologic.ScenarioDatas.UnitsList.Add(unit);

            unitManager.AddNewStack(stack);
            Debug.Log("create enemi stack");

        }
        else
        {
            //add unit ALLY
            unit.Orientation = stack.Units[0].Orientation;
            // For a same-faction unit, the new unit inherits the orientation and coordinates of
            // the current first unit, so it appears in the same place and facing the same way.
            unit.Coordinates = stack.Units[0].Coordinates;
            stack.AddUnit(unit);

            // The units are copied into a new list, so removing from the copy leaves the stack's
            // own collection untouched while the remove list is built. The stack ends up holding
            // only the new unit.
            List<GameRules.UnitData> list = new List<UnitData>(stack.Units);
            list.Remove(unit);
            stack.RemoveUnits(list);

            scenariologic.ScenarioDatas.UnitsList.Add(unit);

            // The existing on-screen stack is refreshed in place rather than recreated.
            WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[stack].GetComponent<UnitStack>().UpdateUnitStack(true);
            WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[stack].GetComponent<UnitStack>().UpdateGraphicStack(stack, true);
            Debug.Log("change unit");
        }
        

        // Each branch that does not return early reaches this point, which adds the current stack
        // to the scenario's stack list and then starts a new impulsion.
        scenariologic.Stacks.Add(stack);
        scenariologic.StartNewImpulsion();

        List<MapCoordinate> uiManager = new List<MapCoordinate>();
        uiManager.Add(stack.CurrentOccupiedHexagon.m_gridCoordinates);
    }
}

[Serializable]
public class GuiUniSWF : MonoBehaviour
{
    public const float m_depthOffset = 50;

    protected WBMovieClipOptimized m_root;
    protected bool m_animationIsRunning = false;

    public float m_depth;

    public bool m_loaded = false;

    protected Vector2 m_initialPosition;

    public Vector2 m_initialPositionTransitionOffset;
    public float m_ingameScreenOffset = 12;
    public float m_transitionTime = 0.5f;

    public WBMovieClipOptimized Root
    {
        get { return m_root; }
    }

    public bool AnimationIsRunning
    {
        get { return m_animationIsRunning; }
    }


    public virtual UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.Invalid;
    }

    public virtual void Load()
    {
        // The position captured here is the rest point that both animations return to or move away
        // from.
        m_initialPosition = new Vector2(m_root.x, m_root.y);

        m_root.visible = false;
        m_animationIsRunning = false;
        m_loaded = true;

    }

    public virtual void Unload()
    {
    }

    public Stage GetStage()
    {
        return GUIManager.Instance.GetStage();
    }

    protected void ShowMovieClip(MovieClip clip)
    {
        clip.visible = true;
        clip.alpha = 0;

        GUIManager.AddTween(clip, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 1},
            {"transition", "easeInOutQuint"}
        });
    }

    /// <summary>
    /// The clip stays visible while it fades out. It is only hidden by HideMovieClipComplete once
    /// the tween finishes.
    /// </summary>
    protected void HideMovieClip(MovieClip clip)
    {
        clip.visible = true;
        clip.alpha = 1;

        GUIManager.AddTween(clip, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeInOutQuint"}
        }).OnComplete(new TweenerObj.CallbackWithArgument(HideMovieClipComplete), clip);
    }

    protected void HideMovieClipComplete(object parameters)
    {
        MovieClip clip = (MovieClip)parameters;
        clip.visible = false;
    }

    public virtual void ShowAnimation()
    {
        m_animationIsRunning = true;
        m_root.visible = true;
        // For example, with an initial position of (100,50) and an offset of (0,20), the root
        // starts at (100,30) and tweens to (100,50) while fading from 0 to 1.
        Vector2 desiredPosition = m_initialPosition - m_initialPositionTransitionOffset;
        m_root.x = desiredPosition.x;
        m_root.y = desiredPosition.y;
        m_root.alpha = 0;
        GUIManager.AddTween(m_root, new Hashtable
        {
            {"time", m_transitionTime},
            {"x", m_initialPosition.x},
            {"y", m_initialPosition.y},
            {"alpha", 1},
            {"transition", "easeInOutQuint"}
        }).OnComplete(new TweenerObj.Callback(ShowComplete));
    }

    public virtual void HideAnimation()
    {
        m_animationIsRunning = true;

        // This is the reverse of ShowAnimation: the root starts at rest and fully opaque, then
        // moves by minus the offset while fading out. HideComplete then sets visible to false.
        Vector2 desiredPosition = m_initialPosition - m_initialPositionTransitionOffset;
        m_root.x = m_initialPosition.x;
        m_root.y = m_initialPosition.y;
        m_root.alpha = 1;
        GUIManager.AddTween(m_root, new Hashtable
        {
            {"time", m_transitionTime},
            {"x", desiredPosition.x},
            {"y", desiredPosition.y},
            {"alpha", 0},
            {"transition", "easeInOutQuint"}
        }).OnComplete(new TweenerObj.Callback(HideComplete));
    }

    public virtual void ShowComplete()
    {
        m_animationIsRunning = false;
    }

    public virtual void HideComplete()
    {
        m_animationIsRunning = false;
        m_root.visible = false;
    }

    public virtual void StageUp()
    {

    }


    /// <summary>
    /// A null clip is ignored.
    /// </summary>
    public void UnloadMovieClip(WBMovieClipOptimized clip)
    {
        if (clip != null)
        {
            clip.Unload();
        }
    }

    /// <summary>
    /// Only the direct children of root are visited, and root itself is left unchanged. Children
    /// returned as null by the typed lookup are skipped.
    /// </summary>
    public static void DisableMouseOnAllChilds(MovieClip root)
    {
        for (int i = 0; i < root.numChildren; ++i)
        {
            MovieClip childClip = root.getChildAt<MovieClip>(i);
            if (childClip != null)
            {
                childClip.mouseChildrenEnabled = false;
                childClip.mouseEnabled = false;
                childClip.enableTextfieldKeyframes = false;
            }

        }
    }
}
