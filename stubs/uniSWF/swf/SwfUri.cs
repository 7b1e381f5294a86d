// Stand-in for the uniSWF renderer, written for this project: SwfUri, the swf file and symbol a
// clip was made from ("file.swf:Symbol").
namespace pumpkin.swf
{
    public sealed class SwfUri
    {
        public SwfUri(string swf, string symbol)
        {
            this.swf = swf;
            this.symbol = symbol;
        }

        public string swf { get; private set; }

        public string symbol { get; private set; }
    }
}
