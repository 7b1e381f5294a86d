/*
 * A generation node that adds no children and only writes a line to the console, so nothing runs
 * beneath it.
 */
using System;

namespace GameRules.IA
{
    class ArtificialIntelligenceGenerationEmpty : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationEmpty;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            Console.WriteLine("Execute Generation Empty");
        }
    }
}
