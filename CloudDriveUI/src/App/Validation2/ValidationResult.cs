namespace App.Validation2
{
    // Represents a validation result
    internal sealed class ValidationResult
    {
        /// <summary>
        /// The default is false, but both constructors set it, so a new result is never left unset.
        /// </summary>
        private bool _IsValid;
        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        private string _InvalidReason;
        public string InvalidReason
        {
            get { return _InvalidReason; }
            set { _InvalidReason = value; }
        }

        // Creates a valid result
        public ValidationResult()
        {
            this.IsValid = true;
        }

        // Creates an invalid result with the specified reason
        public ValidationResult(string InvalidReason)
        {
            // InvalidReason stays null on a valid result; only this constructor fills it.
            this.IsValid = false;
            this.InvalidReason = InvalidReason;
        }
    }
}
