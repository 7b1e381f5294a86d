namespace GameRules.IA
{
    // ATTENTION: Do only appends on this enum! Keep ordering (serialization is based on this ordering!)
    public enum ParamType
    {
        /// <summary>
        /// Serialized data stores each value by its position, so a new parameter goes after
        /// ReplenishmentActionsDictionary.
        /// </summary>
        ParallelNodeExecutionLimit,
        /// <summary>
        /// The Child and Parent type entries hold the node kinds linking a node to its neighbours
        /// in the tree.
        /// </summary>
        ChildActionType,
        ChildGenerationType,
        ParentConditionType,
        ParentActionType,
        ParentGenerationType,

        CustomConditionValue,
        /// <summary>
        /// ContinueGeneration lets a generation node carry on producing subtrees.
        /// </summary>
        ContinueGeneration,

        // Mouvement test
        StackLogicListTest,
        MovementStackActor,
        MovementDestinationCoord,

        // Strategy fork
        StrategyChoice,

        // Movement attack
        AttackObjectives,                       //[ObjectiveAssignementToAttackingSubGroup] : Liste des objectifs et des subgroup qui leurs sont assigné
        AttackingStacksBySubGroup,              //[StackLogic] list : dictionnaire des stacks par sous groupe attaquant.
        AttackingStacksByObjective,             //[StackLogic] list : dictionnaire des stacks par objectif attaquant.
        /// <summary>
        /// The dictionary is keyed by subgroup and counts the activation points that subgroup has
        /// used.
        /// </summary>
        ActivationPointUsed,                    //[dictionary<int,int]> Dictionnaire représentant le nombre de point d'activation utilisée par subgroup.
        AttackingSubgroup,                      //[AttackSubGroup] : Subgroup en cours d'attaque
        AttackingObjective,                     //[ObjectiveAssignementToAttackingSubGroup] : Objectif en cours d'attaque
        StillUsableStacks,                      //[StackLogic] list : Liste des stacks pour reliquat
        ObjectiveRiskDictionary,                //[ObjectiveAssignementToTargetedObjective] dictionnaire des objectifs avec le niveau de risque associé
        ObjectiveCoord,                         //[TileCoord] Coordonnée de l'objectif assigné au mouvemment 

        AttackingStacks,                        //[StackLogic] list : Liste des stacks utilisées pour attaquer l'objectif
        TargetedStacks,                         //[StackLogic] list : Liste des stacks ciblée par l'objectif
        CommanderStacks,                        //[StackLogic] list : Liste des stacks de commandement utilisée par l'objectif
        AttackDefendTakeObjectiveInterestRatio, //[float]        : Ratio multiplicatif d'interet de l'objectif de capture suplemenatire en cas d'attaque defendue.
        /// <summary>
        /// Score = min(defence index × capture highpoint after modification, capture score). For
        /// example, an index of 0.5 with a modified highpoint of 40 gives min(20, capture score).
        /// </summary>
        AttackDefendTakeObjectiveInterestModifier, //[float]        : Modification des highpoint de capture de l'objectif /  Score modifié = min(Indice_defense * Après_modification_highpoint_de_capture, Score_Capture);

        // Movement attack gestion
        TargetStack,                            //[StackLogic]     : Stack cible traité par le behavior tree en cours 
        CombatHelper,                           //[CombatPredictionHelper] : Helper qui fournit des metohdes autour de la gestion des combats 
        MovableStacks,                          //[StackLogic] list : Liste des stacks pouvant se déplacer 
        ToMoveStack,                            //[StackLogic] :stack a déplacer
        ToMoveCoord,                            //[Coord] : coord a atteindre avec la stack a déplacer

        // Defense
        DefendingStacks,                        //[StackLogic] list : Conserve la liste des stack en défense à tout moment
        ToDefendHexes,                          //[HexValues] list: Coordonnées de positionnement de défense
        /// <summary>
        /// DefendingStack holds the stack for the current ToDefendHexes entry and changes as the
        /// index moves forward.
        /// </summary>
        DefendingStack,                         //[StackLogic]: Actuelle stack en défense ( le tour passer par le todefendHexes[idx])
        MoveTargetHexagon,                      //[ObjectiveAssignementToCoord] : Objectif en cours de déplacement
        ToRemoveStackLogic,                     //[StackLogic] : Stack possiblement a supprimer car non utilisée pour défendre
        /// <summary>
        /// Despite their comments, these two keys hold the stacks defending against an opportunity
        /// attack and the stacks targeted by it.
        /// </summary>
        DefendingAttackOpportunityStacks,       //[StackLogic] list : dictionnaire des stacks par sous groupe attaquant.
        DefendingAttackOpportunityTargets,      //[StackLogic] list : dictionnaire des stacks par objectif attaquant.
        DefendingSupplyCutStacksTryMoved,       //[StackLogic] list : Stack en défense tentant de déplacer pour couper un chemin d'aprovisionnement
        EnemyStacks,                            //[StackLogic] List : Liste des stacks enemies
        DefenseCoord,                           //[EnemyStackCoordVector] :

        /// <summary>
        /// The DefenseCoords lists sort defence vectors by the slot they can fill; vectors with no
        /// valid slot go into DefenseCoordsNone.
        /// </summary>
        DefenseCoordsSide,                      //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position possible (côté)
        DefenseCoordsCenter,                    //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position possible 
        DefenseCoordsLeftWing,                  //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position possible (vecteur de gauche)
        DefenseCoordsRightWing,                 //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position possible (vecteur de droite)
        DefenseCoordsFront,                     //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position possible (coté)
        DefenseCoordsRear,                      //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position possible (coté)
        DefenseCoordsNone,                      //[List<EnemyStackCoordVector>] : Regroupement de vecteur de defense par position ( Invalid )
        DefenseDirection,                       //[DefenseDirection] Direction de la défense en cours

        DefenseObjectives,                      //[ObjectiveAssignementToDefendingSubGroup] : Liste des objectifs et des subgroup qui leurs sont assigné
        DefendingStacksBySubGroup,              //[StackLogic] list : dictionnaire des stacks par sous groupe attaquant.
        DefendingStacksByObjective,             //[StackLogic] list : dictionnaire des stacks par objectif attaquant.
        DefendingSubgroup,                      //[DefendingSubGroup] : Subgroup en cours d'attaque
        DefendingObjective,                     //[ObjectiveAssignementToDefendingSubGroup] : Objectif en cours de défense
        /// <summary>
        /// This is the largest number of passes used to split divisions so that every defence hex
        /// gets filled.
        /// </summary>
        DefenseDivisionSplitPassNumber,         //[int] Représente le nombre de passe max que l'on fera pour split les divisions et compléter les hexagones
        DefendingUnits,                         //[List<Unit>] Units to use
        /// <summary>
        /// Swappable units are units held behind the front line that can trade places with a weaker
        /// unit on the line.
        /// </summary>
        SwappableUnits,                         //[List<Unit>] Swap-able units (units trapped behind)
        SwappableUnit,                          //[Unit] Unit trapped behind
        UnitToSwapWith,                         //[Unit] Unit to swap with in the ligne
        SwapCoordinate,                         //[Coord] Coordinate to swap units on

        /// <summary>
        /// The cache is an array and holds values only for the current plannification generation.
        /// </summary>
        PlannificationConditionValuesCache,     //[GameRules.IA.BehaviorTree.Planification.ConditionValuesCache[]] Cached condition values for the current plannification generation
        ReplenishmentActionsDictionary,         //[List<string>] Dico of the btORO replenishment actions
    }
}
