using UnityEngine;
using System.Collections.Generic;
using GameRules;

/// <summary>
/// 3D marks of a combat being prepared: one over the main attacking stack, one over each
/// supporting stack, with their attack points, and one over the attacked stack; the attackers'
/// marks face the attacked stack. The combat panel attaches them as the player picks units.
/// </summary>
public class VisualCombatObject : MonoBehaviour
{
    public GameObject m_mainStackObjectPrefab = null;
    public GameObject m_supportStackObjectPrefab = null;
    public GameObject m_attackedStackObjectPrefab = null;

    /// <summary>
    /// Height of the marks above the stack.
    /// </summary>
    public float m_objectHeight = 6.0f;

    public enum CombatObjectType
    {
        MainStack,
        SupportStack,
        AttackedStack
    }

    /// <summary>
    /// A mark attached to a stack: its kind, the attack points shown, and whether the stack fires
    /// straight at the target (a neighbour, or the main stack) or from range.
    /// </summary>
    public class CombatObject
    {
        public GameObject m_object;
        public CombatObjectType m_type;
        public float m_attackPoints;
        public bool m_directAttack;
    }

    private Dictionary<StackLogic, CombatObject> m_combatObjects = new Dictionary<StackLogic, CombatObject>();
    private StackLogic m_attackedStack = null;

    /// <summary>
    /// The marks shown, by stack.
    /// </summary>
    public Dictionary<StackLogic, CombatObject> CombatObjects
    {
        get
        {
            Dictionary<StackLogic, CombatObject> shown = new Dictionary<StackLogic, CombatObject>();
            foreach (KeyValuePair<StackLogic, CombatObject> pair in m_combatObjects)
            {
                if (pair.Value.m_object.activeSelf)
                {
                    shown.Add(pair.Key, pair.Value);
                }
            }
            return shown;
        }
    }

    public void AttachObjectMainStack(StackLogic stackLogic, float attackPoints, bool directAttack)
    {
        Attach(stackLogic, CombatObjectType.MainStack, attackPoints, directAttack);
    }

    public void AttachObjectSupportStack(StackLogic stackLogic, float attackPoints, bool directAttack)
    {
        Attach(stackLogic, CombatObjectType.SupportStack, attackPoints, directAttack);
    }

    public void AttachObjectAttackedStack(StackLogic stackLogic)
    {
        m_attackedStack = stackLogic;
        Attach(stackLogic, CombatObjectType.AttackedStack, 0.0f, false);
    }

    /// <summary>
    /// Hides every mark; with destroyObjects the marks are destroyed, otherwise they are kept to
    /// be attached again.
    /// </summary>
    public void HideAllObject(bool destroyObjects)
    {
        foreach (CombatObject combatObject in m_combatObjects.Values)
        {
            if (destroyObjects)
            {
                Destroy(combatObject.m_object);
            }
            else
            {
                combatObject.m_object.SetActive(false);
            }
        }

        if (destroyObjects)
        {
            m_combatObjects.Clear();
            m_attackedStack = null;
        }
    }

    private void Attach(StackLogic stackLogic, CombatObjectType type, float attackPoints, bool directAttack)
    {
        UnitManager unitManager = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager;

        CombatObject combatObject;
        // A stack keeps one mark; it is made again when the stack's role changes.
        if (m_combatObjects.TryGetValue(stackLogic, out combatObject) && combatObject.m_type != type)
        {
            Destroy(combatObject.m_object);
            m_combatObjects.Remove(stackLogic);
            combatObject = null;
        }
        if (combatObject == null)
        {
            combatObject = new CombatObject();
            combatObject.m_type = type;
            combatObject.m_object = CreateObject(type);
            combatObject.m_object.transform.parent = transform;
            m_combatObjects.Add(stackLogic, combatObject);
        }

        combatObject.m_attackPoints = attackPoints;
        combatObject.m_directAttack = directAttack;

        Vector3 position = unitManager.UnitStacks[stackLogic].transform.position;
        position.y += m_objectHeight;
        combatObject.m_object.transform.position = position;

        // The attackers' marks turn towards the attacked stack, on the ground plane.
        if (type != CombatObjectType.AttackedStack && m_attackedStack != null && unitManager.UnitStacks.ContainsKey(m_attackedStack))
        {
            Vector3 direction = unitManager.UnitStacks[m_attackedStack].transform.position - unitManager.UnitStacks[stackLogic].transform.position;
            direction.y = 0.0f;
            if (direction != Vector3.zero)
            {
                combatObject.m_object.transform.rotation = Quaternion.LookRotation(direction);
            }
        }

        combatObject.m_object.SetActive(true);
    }

    private GameObject CreateObject(CombatObjectType type)
    {
        GameObject prefab = m_supportStackObjectPrefab;
        if (type == CombatObjectType.MainStack)
        {
            prefab = m_mainStackObjectPrefab;
        }
        else if (type == CombatObjectType.AttackedStack)
        {
            prefab = m_attackedStackObjectPrefab;
        }

        GameObject newObject = prefab != null ? Instantiate(prefab) as GameObject : new GameObject();
        newObject.name = "CombatObject_" + type;
        return newObject;
    }
}
