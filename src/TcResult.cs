namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Tc result.
    /// </summary>
    /// <typeparam name="TResult"> The type of the result. </typeparam>
    /// <typeparam name="TOutput"> The type of the errors/warnings. </typeparam>
    public sealed class TcResult<TResult, TOutput>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="result"> Result. </param>
        /// <param name="output"> Errors/warnings. </param>
        public TcResult(TResult result, TOutput output)
        {
            // Both parts are stored as given and cannot be replaced afterwards, since the setters
            // are private.
            Result = result;
            Output = output;
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        public TResult Result
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the output.
        /// </summary>
        public TOutput Output
        {
            get;
            private set;
        }
    }
}
