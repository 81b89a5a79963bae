/*
 * Sends OCR text to an OpenAI chat model with a system prompt that asks for a JSON verdict on
 * whether the text holds sensitive data, and returns that verdict as an (isSafe, reason) pair. Any
 * failure is logged and reported as not safe with a fixed reason, and no exception reaches the
 * caller. Failures include a client, network or API error and a reply that is not the expected
 * JSON. A second method tests whether an API key is accepted by listing models with it.
 */
namespace Garsatra.Services.AI
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Threading.Tasks;
    using OpenAI;
    using OpenAI.Chat;

    using Managers.Logger;

    using Garsatra.Properties;

    using Infrastructure.Helpers;

    public static class ContentSafetyChecker
    {
        #region Fields

        /// <summary>
        /// Built on the first safety check from the decrypted key in settings and reused
        /// afterwards, so a key changed later in settings is not used while this client exists.
        /// </summary>
        private static ChatClient _client;

        #endregion

        #region Public Methods

        public static async Task<(bool isSafe, string reason)> CheckTextSafetyAsync(string ocrText)
        {
            try
            {
                if (_client == null)
                    _client = new ChatClient("gpt-4", CryptoHelper.Decrypt(Settings.Default.AIAPIKey, nameof(CheckTextSafetyAsync)));
                
                var messages = new List<ChatMessage>
                {
                    new SystemChatMessage("You are a security analyzer. Analyze the given text for sensitive information such as passwords, API keys, personal information, or credentials. Respond with JSON only in this format: {\"isSafe\": boolean, \"reason\": \"string explanation\"}"),
                    new UserChatMessage(ocrText)
                };

                // A low temperature keeps replies close to deterministic for the same input.
                var options = new ChatCompletionOptions { Temperature = 0.1f };
                var response = await _client.CompleteChatAsync(messages, options);
            
                try
                {
                    // Only the first content part is parsed, and it must be bare JSON, since
                    // surrounding text makes Parse throw JsonException. A missing property throws
                    // KeyNotFoundException, a non-boolean isSafe throws InvalidOperationException,
                    // and an empty content list throws ArgumentOutOfRangeException, which is an
                    // ArgumentException. The filter below catches all of these.
                    using var resultDoc = JsonDocument.Parse(response.Value.Content[0].Text);
                    var root = resultDoc.RootElement;
            
                    return (
                        root.GetProperty("isSafe").GetBoolean(),
                        root.GetProperty("reason").GetString()
                    );
                }
                catch (Exception ex) when (ex is JsonException || ex is KeyNotFoundException || ex is InvalidOperationException || ex is ArgumentException)
                {
                    LogManager.WriteExceptionToLog(nameof(CheckTextSafetyAsync), ex, $"Unreadable content safety result: {ex.Message}");
                    // An unreadable verdict counts as unsafe, so a parse failure never lets text
                    // through as safe.
                    return (false, "The content analysis result could not be read.");
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(CheckTextSafetyAsync), ex, $"Error checking content safety: {ex.Message}");
                return (false, "The content safety check could not be completed.");
            }
        }
        
        public static async Task<bool> IsApiKeyValid(string apiKey)
        {
            // Null or blank keys are rejected without any network call.
            if (string.IsNullOrWhiteSpace(apiKey))
                return false;

            try
            {
                // Listing models serves as an authenticated request: success means the key was
                // accepted, and any exception, authentication or otherwise, yields false.
                var client = new OpenAIClient(apiKey);
                await client.GetOpenAIModelClient().GetModelsAsync();
                return true;
            }
            catch (System.Security.Authentication.AuthenticationException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        #endregion
    }
}
