/*
 * Expands a file name template by replacing each % followed by one word character with a value: a
 * date or time part, the window name, five random characters or Unix time in seconds. Each match
 * is looked up in a table of resolver delegates built in the constructor, and unknown specifiers
 * stay in the output unchanged. Time parts come from a local clock provider and random characters
 * from a Randomizer, both created on first use, and each resolver reads its values when it runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Interfaces;

namespace Garsatra.Services.Files.Templates
{
    /// <summary>
    /// Генератор имени по шаблону
    /// </summary>
    public class NameGenerator : INameGenerator
    {
        #region Fields

        private readonly IScreenshotInfo _screenshotInfo;

        private IDateTimeProvider _dateTimeProvider;

        private IRandomizer _randomizer;

        #endregion

        #region Ctor

        public NameGenerator(IScreenshotInfo theScreenshotInfo)
        {
            if (theScreenshotInfo == null)
                throw new ArgumentNullException("theScreenshotInfo");

            _screenshotInfo = theScreenshotInfo;

            CreateResolvers();
        }

        #endregion

        #region Implementation of INameGenerator

        /// <summary>
        /// Возвращает имя по заданному шаблону
        /// </summary>
        public string CreateName(string template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            // Exactly one word character after %, case-sensitive: %m is month and %M minutes, %S
            // seconds and %s Unix time. A % followed by a non-word character, as in %% or %-, does
            // not match and is kept.
            var regex = new Regex(@"%(?<spec>\w)");

            // Replace calls Evaluator for each match from left to right; for example, img_%H%M at
            // hour 9, minute 5 gives img_0905.
            return regex.Replace(template, Evaluator);
        }

        #endregion

        #region Local properties

        /// <summary>
        /// Created on first use, so a template without time specifiers never builds one.
        /// </summary>
        private IDateTimeProvider DateTimeProvider
        {
            get { return _dateTimeProvider ?? (_dateTimeProvider = new LocalDateTimeProvider()); }
        }

        private IRandomizer Randomizer
        {
            get { return _randomizer ?? (_randomizer = new Randomizer()); }
        }

        #endregion

        #region Local methods

        private string Evaluator(Match match)
        {
            var spec = match.Groups["spec"].Value;
            // Starts from the whole match, so an unknown specifier such as %Q is returned
            // unchanged.
            var result = match.Value;

            ResolveSpecDelegate resolver;
            if (_resolvers.TryGetValue(spec, out resolver))
                result = resolver();

            return result;
        }

        /// <summary>
        /// Each entry is a lambda run at replacement time, so every name gets fresh values. %Y is
        /// padded to four digits and the other time parts to two. %y is the year modulo 100, so a
        /// year ending in 07 gives 07. A null window name for %W becomes an empty string.
        /// </summary>
        private void CreateResolvers()
        {
            _resolvers = new Dictionary<string, ResolveSpecDelegate>
                             {
                                 {"Y", () => string.Format("{0:D4}", DateTimeProvider.Year)},
                                 {"y", () => string.Format("{0:D2}", DateTimeProvider.Year % 100)},
                                 {"m", () => string.Format("{0:D2}", DateTimeProvider.Month)},
                                 {"d", () => string.Format("{0:D2}", DateTimeProvider.Day)},
                                 {"H", () => string.Format("{0:D2}", DateTimeProvider.Hour)},
                                 {"M", () => string.Format("{0:D2}", DateTimeProvider.Minutes)},
                                 {"S", () => string.Format("{0:D2}", DateTimeProvider.Seconds)},
                                 {"W", () => _screenshotInfo.ResolveSpecifier("W") ?? ""},
                                 {
                                     "R", () =>
                                              {
                                                  var sb = new StringBuilder();
                                                  // %R always yields exactly five characters, each
                                                  // from a separate Randomizer call.
                                                  for (var i = 0; i < 5; ++i)
                                                  {
                                                      sb.Append(Randomizer.GetRandomLetterOrDigit());
                                                  }
                                                  return sb.ToString();
                                              }
                                 },
                                 {
                                     "s", () =>
                                              {
                                                  // Seconds since 1970-01-01, truncated to int, so
                                                  // fractions of a second are dropped.
                                                  var durationInSeconds =
                                                      DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                                                  return string.Format("{0}", (int) durationInSeconds);
                                              }
                                 }
                             };
        }

        #endregion

        #region Delegates

        private delegate string ResolveSpecDelegate();

        #endregion

        #region Fields

        /// <summary>
        /// Filled once by CreateResolvers in the constructor, before CreateName can run.
        /// </summary>
        private Dictionary<string, ResolveSpecDelegate> _resolvers;

        #endregion
    }
}
