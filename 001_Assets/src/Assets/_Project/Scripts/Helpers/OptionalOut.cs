using System;
namespace Assets.GameScripts.Helpers
{
    /// <summary>
    /// The optional out can be used when multiple classes need to be returned.
    /// </summary>
    /// <typeparam name="Type"> The type of the first to be returned class.</typeparam>
    public class OptionalOut<Type>
    {
        /// <summary>
        /// Holds default(Type) until the callee sets it.
        /// </summary>
        public Type Result { get; set; }
    }
}
