namespace GameRules.IA
{
    // ATTENTION: Do only appends on this enum! Keep ordering (serialization is based on this ordering!)
    public enum NodeType
    {
        /// <summary>
        /// Serialized data stores each value by its position, so a new node kind goes after
        /// GenerationStackBombing and no existing member is moved, removed or inserted between
        /// others.
        /// </summary>
        SystemDefaultExcelParameters,

        /// <summary>
        /// The Empty kinds sit right after the first member, so their stored numbers depend on
        /// nothing being inserted above them.
        /// </summary>
        ActionEmpty,
        GenerationEmpty,
        GenerationRoot,

        // Bombing
        GenerationBombingRoot,

        // Reinforcements
        GenerationReinforcementRoot,

        // Movement Test
        ActionMovementTestRoot,
        /// <summary>
        /// The move-stack kinds serialize as the numbers just after ActionMovementTestRoot; keep
        /// this group where it is even if the movement test is retired.
        /// </summary>
        ActionMoveStackChooseNeighbor,
        ActionMoveStack,

        // Strategie Choice
        ActionStrategyChoice,               // Choix d'une strategie d'attaque / d'une strategie de defense
        GenerationStrategyChoice,

        // Movement attack
        ActionAttackObjectivePlannification, // Point d'entrée du faisceau attaque
        /// <summary>
        /// The plannification choice node is separate from the plannification entry point because
        /// it adjusts the plan while the turn is being played.
        /// </summary>
        ActionAttackObjectivePlannificationChoice, // Modulation de la planification (mise à jour durant le tour)
        ActionAttackObjectiveSetup, // Préparataion pour l'engagement (splittage de stack)
        ActionAttackObjective,      // Attaque de l'objectif
        ActionAttackStackObjective, // Mouvement de la stack vers l'objectif
        /// <summary>
        /// This node covers the follow-up attack on an opportunity target once the first objective
        /// has been captured.
        /// </summary>
        ActionAttackTakeDefendObjective, // Attaque d'un objectif oppotunité lorsque l'objectif initial est capturé
        ActionAttackObjectiveMoveAndGetStronger,  // Move stack that got more strengts by attacking
            
        // Movement defense
        ActionDefenseObjectiveSetup, // Placement des defenseurs en fonction des vecteurs de plus forte pression
        ActionDefenseObjective,      // Defense de l'objectif
        ActionDefenseOnObjectiveGetStronger,  // Move stack on objective that got more strengts by defending
        ActionDefenseObjectivePlannification, // Planification des défense
        ActionDefenseObjectivePlannificationChoice, // Modulation de la planificatioon (mise à joru durant le tour)
        ActionDefenseObjectiveUnitSwapping, // Echanagement des unités avec des meilleures unités rangé derriere les rancs de premieres lignes
        ActionDefenseObjectiveStackPositionChoice, // Positionnement du stack en défense en fonction de l'attaquant le plus dangeureux

        /// <summary>
        /// Opportunity defence sits after the other defence actions and keeps that position even
        /// though it belongs with them by meaning.
        /// </summary>
        ActionDefenseAttackOpportunityObjective, // Defense de l'opotunité de capture

        // Conditions
        ConditionCustomValue,

        // Attack conditions
        ConditionAttackObjectivePlannificationChoice,
        /// <summary>
        /// Condition kinds pair with the action kinds of the same name; a new pairing is appended
        /// at the end of the enum, not here.
        /// </summary>
        ConditionMoveStack,
        ConditionAttackStackObjective,
        ConditionAttackTakeDefendObjective,
        ConditionAttackObjectiveMoveAndGetStronger,

        // Defense conditions

        ConditionDefenseOnObjectiveGetStronger,
        /// <summary>
        /// Defence conditions keep their own order, which differs from the action order above;
        /// match by name, never by position.
        /// </summary>
        ConditionDefenseObjectiveStackPositionChoice,
        ConditionDefenseObjectiveUnitSwapping,
        ConditionDefenseObjectivePlannificationChoice,
        ConditionDefenseAttackOpportunityObjective,
        /// <summary>
        /// Supply-cut defence has a condition but no matching action kind in this enum.
        /// </summary>
        ConditionDefenseSupplyCut,

        // MovementAttack generation
        GenerationAttackObjectivePlannification,    // Arbre de generation de la planification attaque
        GenerationAttackObjectivePlannificationChoice, // Modulation de la planification
        GenerationAttackObjectiveSetup,             // Generation de l'arbre de préparation d'attaque
        GenerationAttackObjective,                  // Generation de l'arbre d'attaque de l'objectif d'attaque
        GenerationAttackObjectiveMove,              // Generation de l'arbre de mouvement  d'attaque de l'objectif

        // MovementDefense generation
        GenerationDefenseObjectivePlannification,
        GenerationDefenseObjectivePlannificationChoice,
        GenerationDefenseObjectivePositioning,      // Generation de l'arbre de positionnement des forces en defense
        GenerationDefenseObjectiveUnitSwapping,     // Action d'echange des unités sur les obejctifs de défense
        GenerationDefenseObjectiveStackPositionChoice, // Action de choix du positionnement du stack en défense
        GenerationDefenseAttackOpportunityObjective, // Creation de l'arbre gerant la defense des attaque oportunite dans le cascade dun objectif

        /// <summary>
        /// The interception setup action was appended after the generation kinds, so it stays here
        /// and is not moved up to the other defence actions.
        /// </summary>
        ActionDefenseObjectiveInterceptionSetup, // Sets the interception mission.

        // Stack bombing
        ActionStackBombing,
        /// <summary>
        /// Stack bombing is the newest group; new node kinds go below it.
        /// </summary>
        ConditionStackBombing,
        GenerationStackBombing,
    }
}
