namespace PrireMex
{
    /// <summary>
    /// Shared constant strings.
    /// </summary>
    public class ConstDef
    {
        /// <summary>
        /// Message asking the user to correct the selected input text.
        /// </summary>
        public const string WrongInputMessage = "Wrong input data, please correct the selected text.";
    }
}
