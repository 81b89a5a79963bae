using System;

namespace Garsatra.Infrastructure.Helpers
{
    public interface IRandomizer
    {
        char GetRandomLetterOrDigit();

        int GetRandomNumber(int maxValue);
    }

    /// <summary>
    /// Random letters, digits and numbers for generated names.
    /// </summary>
    public class Randomizer : IRandomizer
    {
        private const string LettersAndDigits = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public char GetRandomLetterOrDigit()
        {
            return LettersAndDigits[Random.Shared.Next(LettersAndDigits.Length)];
        }

        /// <summary>
        /// A number from 0 up to, but not including, maxValue.
        /// </summary>
        public int GetRandomNumber(int maxValue)
        {
            return Random.Shared.Next(maxValue);
        }
    }
}
