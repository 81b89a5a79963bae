/*
 * Base for upload payloads. Subclasses supply the length, content type, payload hash and the code
 * that writes the body, while the region is read from the saved S3 settings when the object is
 * constructed. Write progress is raised through UploadedPercent, keyed by a Guid.
 */
namespace Garsatra.Transport.S3
{
    using System;
    using System.IO;
    using Garsatra.Settings;

    internal abstract class AmazonUploadRequestSettings : AmazonRequestSettings
    {
        public delegate void PercentSetter(Guid key, double percent);

        /// <summary>
        /// pathInBucket defaults to "/". It is appended directly after BucketAddress when the
        /// upload URL is built.
        /// </summary>
        protected AmazonUploadRequestSettings(string bucketName, string bucketAddress, string userId, string secretKey, string pathInBucket = "/") :
            base(userId, secretKey, pathInBucket, SettingsManager.Instance.AmazonS3Service.Region)
        {
            BucketName = bucketName;
            BucketAddress = bucketAddress;
        }

        public abstract long ContentLength { get; }
        public abstract string ContentType { get; }
        public abstract string PayloadHash { get; }

        public string BucketName { get; }
        public string BucketAddress { get; }

        public abstract void WriteData(Stream requestStream);

        public event PercentSetter UploadedPercent;

        protected virtual void OnUploadedPercent(Guid key, double value)
        {
            UploadedPercent?.Invoke(key, value);
        }
    }
}
