/*
 * Describes one local file as an S3 upload body. The constructor checks that the file exists and
 * hashes it once, the getters report its size and MIME type, and WriteData streams it into the
 * request while reporting progress. The SHA-256 digest is taken at construction, so the file must
 * not change before WriteData runs, or the sent body will not match PayloadHash.
 */
using Core.Common.Transport;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Garsatra.Transport.S3
{
    internal class AmazonFileUploadSettings : AmazonUploadRequestSettings
    {
        /// <summary>
        /// Identifies this upload in every progress notification raised by WriteData.
        /// </summary>
        private readonly Guid _key;
        /// <summary>
        /// Lowercase hex SHA-256 of the file, set once by ComputeHash.
        /// </summary>
        private string hash;

        public AmazonFileUploadSettings(string theLocalFilePath, string bucketName, string bucketAddress, string userId, string secretKey, Guid key, string pathInBucket = "/")
            : base(bucketName, bucketAddress, userId, secretKey, pathInBucket)
        {
            _key = key;
            if (!File.Exists(theLocalFilePath))
            {
                throw new ArgumentException("theLocalFilePath");
            }

            LocalFilePath = theLocalFilePath;

            ComputeHash();
        }

        public string LocalFilePath { get; }

        public override long ContentLength
        {
            get
            {
                // The size is read from disk on every get. If the file cannot be read, the error
                // is logged and 0 is returned.
                long lCntLength = 0;
                try
                {
                    var info = new FileInfo(LocalFilePath);                    
                    lCntLength = info.Length;
                }
                catch (Exception theException)
                {
                    Core.Data.Logger.LogManager.WriteExceptionToLog("AmazonFileUploadSettings.ContentLength", theException, "");
                    lCntLength = 0;
                }

                return lCntLength;
            }
        }

        public override string ContentType
        {
            get
            {
                try
                {
                    // Any failure in the extension lookup falls back to the generic binary type.
                    return Mimes.GetMimeType(Path.GetExtension(LocalFilePath));
                }
                catch
                {
                    return "application/octet-stream";
                }
            }
        }

        public override string PayloadHash { get { return hash; } }

        public override void WriteData(Stream requestStream)
        {
            // Reads in 1,024,000-byte chunks. A 2,500,000-byte file takes three writes and reports
            // about 0.41, 0.82 and 1.0, a fraction of ContentLength rather than a percentage.
            var buffer = new byte[1024 * 1000];
            int bytesRead = 0;
            long total = ContentLength;
            double uploaded = 0;
            using (FileStream input = new FileStream(LocalFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                while ((bytesRead = input.Read(buffer, 0, 1024 * 1000)) > 0)
                {
                    requestStream.Write(buffer, 0, bytesRead);
                    uploaded += bytesRead;
                    // A zero length, from an empty or unreadable file, suppresses progress and
                    // avoids dividing by zero.
                    if (total != 0)
                    {
                        OnUploadedPercent(_key, uploaded / total);
                    }
                }
            }
        }

        private void ComputeHash()
        {
            SHA256 hasher = SHA256.Create();
            byte[] hashBytes;
            using (FileStream input = new FileStream(LocalFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                hashBytes = hasher.ComputeHash(input);
            }

            // BitConverter gives "AB-01-..."; removing the hyphens and lowering the case yields a
            // 64-character string such as "ab01...".
            hash = BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
