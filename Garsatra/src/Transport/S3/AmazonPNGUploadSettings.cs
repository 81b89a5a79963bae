/*
 * Describes an in-memory image buffer as an S3 upload body, in the same way as the file-based
 * settings but without any disk access. The constructor keeps a reference to the caller's array
 * and hashes it immediately. The array must therefore not be modified before WriteData sends it,
 * or the body will differ from PayloadHash.
 */
using Core.Common.Transport;
using Core.Data.Logger;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;

namespace Garsatra.Transport.S3
{
    internal class AmazonPNGUploadSettings : AmazonUploadRequestSettings
    {
        private readonly Guid _key;
        /// <summary>
        /// Used only for the MIME lookup in ContentType.
        /// </summary>
        private readonly string ext;
        private string hash;
        private readonly byte[] imageFileBuffer;

        public AmazonPNGUploadSettings(byte[] buffer, string extension, string bucketName, string bucketAddress, string userId,
                                       string secretKey, Guid key, string pathInBucket = "/")
            : base(bucketName, bucketAddress, userId, secretKey, pathInBucket)
        {
            _key = key;
            imageFileBuffer = buffer;
            ext = extension;
            ComputeHash();
        }

        public override long ContentLength
        {
            get
            {
                // If reading the length throws, the error is logged and 0 is reported.
                long lCntLength = 0;
                try
                {
                    lCntLength = imageFileBuffer.Length;
                }
                catch (Exception theException)
                {
                    LogManager.WriteExceptionToLog("AmazonFileUploadSettings.ContentLength", theException, "");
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
                    return Mimes.GetMimeType(ext);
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
            // total counts the bytes still to send, position is the next offset, and uploaded
            // holds the full length for the progress ratio. A 2,500,000-byte buffer is written as
            // 1,024,000, 1,024,000 and 452,000 bytes, reporting about 0.41, 0.82 and 1.0.
            int total = imageFileBuffer.Length;
            var uploaded = (double) imageFileBuffer.Length;
            const int cBUFFER_SIZE = 1024*1000;

            int remainSizeToUpload;
            int position = 0;

            // An empty buffer skips the loop, so no progress is reported.
            while (total > 0)
            {
                remainSizeToUpload = total > cBUFFER_SIZE ? cBUFFER_SIZE : total;

                requestStream.Write(imageFileBuffer, position, remainSizeToUpload);
                position += remainSizeToUpload;
                total -= remainSizeToUpload;

                if (uploaded != 0)
                {
                    OnUploadedPercent(_key, position/uploaded);
                }
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void ComputeHash()
        {
            // Uses the same lowercase hex SHA-256 format as the file-based settings, computed over
            // the whole buffer.
            byte[] hashBytes = SHA256.Create().ComputeHash(imageFileBuffer);

            hash = BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
