namespace GameRules.IA
{
	public class ArtificialIntelligenceNodeFactory : IFactory<ArtificialIntelligenceNodeFactory>
	{
		private ArtificialIntelligenceMasterMind m_masterMind;
		public ArtificialIntelligenceMasterMind MasterMind
		{
			get
			{
				return m_masterMind;                
			}

			set
			{
				m_masterMind = value;
			}
		}

		/// <summary>
		/// default(TNode) is null only for reference types, which are created with new. Value types
		/// use their default. MasterMind must be set before calling, as it is passed to Initialize.
		/// </summary>
		public TNode Create<TNode>()
			where TNode : INode<ArtificialIntelligenceNodeFactory>, new()
		{
            // use default keyword to check if object is considered as a reference type
			var obj = default(TNode) == null ? new TNode() : default(TNode);
			obj.SetFactory(this);
			obj.Initialize(m_masterMind);
			return obj;
		}
	}
}
