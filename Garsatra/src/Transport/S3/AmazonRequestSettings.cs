/*
 * Immutable credentials, bucket path and region used to sign one S3 request. A new instance with a
 * different region replaces it when the server reports that region.
 */
namespace Garsatra.Transport.S3
{
    internal class AmazonRequestSettings
    {        
        public AmazonRequestSettings(string userId, string secretKey, string pathInBucket, string region)
        {
            UserId = userId;
            SecretKey = secretKey;
            PathInBucket = pathInBucket;
            Region = region;
        }

        public string UserId { get; }
        public string SecretKey { get; }
        public string PathInBucket { get; }
        public string Region { get; }
    }
}
