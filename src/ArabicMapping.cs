    /// <summary>
    /// Pairs two public integers, from and to, set by its constructor.
    /// </summary>
    class ArabicMapping
    {
        public int from;
        public int to;
        public ArabicMapping(int from, int to)
        {
            this.from = from;
            this.to = to;
        }
    }
