/*
 * Generic contracts in which a factory creates nodes typed against that same factory.
 */
namespace GameRules.IA
{
	public interface IFactory<TFactory>
	{
		/// <summary>
		/// The new() constraint lets Create build a TNode directly, and the matching TFactory lets
		/// the node take this factory.
		/// </summary>
		TNode Create<TNode>() where TNode : INode<TFactory>, new();
	}
	public interface INode<TFactory>
	{
		void Initialize(ArtificialIntelligenceMasterMind masterMind);
		void SetFactory(TFactory factory);
		NodeType GetNodeType();
	}
}
