/*
 * Builds and sends a multipart/form-data POST that creates an image at the API's /file/create
 * endpoint. Send copies the caller's parameters into fields and passes an alternating name/value
 * list to SendQuery. TrySetupQuery serializes those values to JSON and prebuilds the header bytes
 * for each part. ProcessRequestStream then writes the JSON part, an optional PNG preview part, the
 * image part with its bytes, and the closing data. ContentLength adds up exactly those pieces, so
 * the two must change together.
 */
using Core.Common.Server;
using Core.Common.Transport;
using Garsatra.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Garsatra.Transport.StandardRequests
{
    internal class ImageUploadRequest : PostRequestWithParametersAndData
    {
        #region Fields

        private const string REQUEST_TITLE = "/file/create";

        private const string IMAGE_CONTENT_TYPE = "image/png";

        /// <summary>
        /// The filename's closing quote is appended separately in CreatePreviewData.
        /// </summary>
        private const string CONTENT_DISPOSITION_FORM_DATA_NAME_PREVIEW_FILENAME =
            "Content-Disposition: form-data; name=\"preview\"; filename=\"preview.png";

        /// <summary>
        /// Chunk size for WriteBufferToStream; progress is reported after each chunk.
        /// </summary>
        private const int WRITE_TO_STREAM_BYTES_COUNT = 100000;

        private string _ExtensionWithoutDot;

        private string _FolderId;

        private byte[] _ImageData;

        private string _Mime;

        private byte[] _PictureBuffer;

        private byte[] _PreviewBuffer;

        /// <summary>
        /// Holds only the preview part's header bytes; it is null exactly when _PreviewBuffer is
        /// null.
        /// </summary>
        private byte[] _PreviewData;

        /// <summary>
        /// First part of the body: the boundary, the disposition header and the JSON query.
        /// </summary>
        private byte[] _QueryData;

        private string _Title;

        #endregion

        /// <summary>
        /// For ExtensionWithoutDot "jpg" this yields "image.jpg".
        /// </summary>
        private string ImageFileName => string.Format("image.{0}", _ExtensionWithoutDot);

        #region PostRequestWithParameters Overridden Properties

        /// <summary>
        /// Must equal the bytes ProcessRequestStream writes. Take a 300-byte query part, no
        /// preview, a 120-byte image header, 50,000 image bytes and a 40-byte ending: the total is
        /// 50,460.
        /// </summary>
        protected override long ContentLength
        {
            get
            {
                long contentLength = _QueryData.Length;
                // Checking _PreviewData here instead of _PreviewBuffer gives the same result,
                // because CreatePreviewData nulls one exactly when the other is null.
                if (_PreviewData != null)
                {
                    contentLength += _PreviewData.Length + _PreviewBuffer.Length;
                }
                contentLength += _ImageData.Length + _PictureBuffer.Length + _FinalData.Length;
                return contentLength;
            }
        }

        #endregion


        /// <summary>
        /// CreateData reads the fields set here, so they must be assigned before SendQuery runs.
        /// The stored access token is decrypted before it goes into the parameter list.
        /// </summary>
        public ServerStandardAnswer Send(ImageUploadRequestParams parParameters)
        {
            _Title = parParameters.Title;
            _FolderId = parParameters.FolderID;
            _Mime = parParameters.Mime;
            _ExtensionWithoutDot = parParameters.ExtensionWithoutDot;
            _PictureBuffer = parParameters.Buffer;
            _PreviewBuffer = parParameters.PreviewBuffer;
            var lSendArray = new List<object> {
                ImageUploadRequestParams.ACCESS_TOKEN_PARAMETER_NAME,
                Core.Data.Helpers.CryptoHelper.Decrypt(SettingsManager.Instance.GarsatraService.Token),
                ImageUploadRequestParams.TITLE_PARAMETER_NAME,
                _Title,
                ImageUploadRequestParams.HEIGHT_PARAMETER_NAME,
                parParameters.Height,
                ImageUploadRequestParams.WIDTH_PARAMETER_NAME,
                parParameters.Width
            };
            // The folder pair is added only for a non-empty folder id; otherwise no folder_id
            // parameter is sent.
            if (!string.IsNullOrEmpty(parParameters.FolderID))
            {
                lSendArray.Add(ImageUploadRequestParams.FOLDER_ID_PARAMETER_NAME);
                lSendArray.Add(_FolderId);
            }
            return SendQuery(ServerConstants.ApiDomain + REQUEST_TITLE, lSendArray.ToArray());
        }

        /// <summary>
        /// Both overloads fill _QueryJson first, because CreateQueryData embeds that JSON.
        /// </summary>
        protected override void TrySetupQuery(params object[] parParameters)
        {
            FillQuery(parParameters);
            CreateData();
        }

        protected override void TrySetupQuery(Dictionary<string, object> parParameters)
        {
            FillQuery(parParameters);
            CreateData();
        }

        private void CreateData()
        {
            // The boundary must exist before any part header is built, since every part starts
            // with it.
            CreateBoundary();
            CreateQueryData();
            CreatePreviewData();
            CreateImageData();
            CreateFinalData();
        }

        private void FillQuery(params object[] parParameters)
        {
            _QueryJson = Newtonsoft.Json.JsonConvert.SerializeObject(FillQueryDictionary(parParameters));
        }

        private void FillQuery(Dictionary<string, object> parParameters)
        {
            _QueryJson = Newtonsoft.Json.JsonConvert.SerializeObject(parParameters);
        }

        private void CreateQueryData()
        {
            var lStringBuilder = new StringBuilder();
            lStringBuilder
                .Append(ResourcesExtendedStorage.DoubleHyphen)
                .Append(_Boundary)
                .Append("\r\n")
                .Append(CONTENT_DISPOSITION_FORM_DATA_NAME_QUERY)
                .Append("\r\n\r\n")
                .Append(_QueryJson);
            _QueryData = Encoding.UTF8.GetBytes(lStringBuilder.ToString());
        }

        private void CreatePreviewData()
        {
            if (_PreviewBuffer == null)
            {
                _PreviewData = null;
            }
            else
            {
                var lStringBuilder = new StringBuilder();
                lStringBuilder
                    .Append(ResourcesExtendedStorage.CarriageReturnNewLineDoubleHyphen)
                    .Append(_Boundary)
                    .Append("\r\n")
                    .Append(CONTENT_DISPOSITION_FORM_DATA_NAME_PREVIEW_FILENAME)
                    .Append("\"")
                    .Append("\r\n")
                    .Append(CONTENT_TYPE)
                    .Append(IMAGE_CONTENT_TYPE)
                    .Append("\r\n\r\n");
                _PreviewData = Encoding.UTF8.GetBytes(lStringBuilder.ToString());
            }
        }

        private void CreateImageData()
        {
            var lStringBuilder = new StringBuilder();
            lStringBuilder
                .Append(ResourcesExtendedStorage.CarriageReturnNewLineDoubleHyphen)
                .Append(_Boundary)
                .Append("\r\n")
                .Append(CONTENT_DISPOSITION_FORM_DATA_NAME_ATTACHMENT_FILENAME)
                .Append(ImageFileName)
                .Append("\"")
                .Append("\r\n")
                .Append(CONTENT_TYPE)
                .Append(_Mime)
                .Append("\r\n\r\n");
            _ImageData = Encoding.UTF8.GetBytes(lStringBuilder.ToString());
        }

        protected override void ProcessRequestStream(Stream parRequestStream)
        {
            parRequestStream.Write(_QueryData, 0, _QueryData.Length);
            // The preview is written with a no-op callback, so progress events cover only the main
            // image.
            if (_PreviewBuffer != null)
            {
                parRequestStream.Write(_PreviewData, 0, _PreviewData.Length);
                WriteBufferToStream(parRequestStream, _PreviewBuffer, parPercent => { });
                parRequestStream.Flush();
            }
            parRequestStream.Write(_ImageData, 0, _ImageData.Length);
            WriteBufferToStream(parRequestStream, _PictureBuffer, OnUploadedPercent);
            parRequestStream.Write(_FinalData, 0, _FinalData.Length);
            parRequestStream.Flush();
        }

        /// <summary>
        /// Writes in 100,000-byte chunks and reports the fraction written after each chunk. A
        /// 250,000-byte buffer is written as 100,000, 100,000 and 50,000 bytes and reports 0.4, 0.8
        /// and 1.0. An empty buffer writes nothing and reports nothing.
        /// </summary>
        private static void WriteBufferToStream(Stream parStream, byte[] parBuffer, Action<double> parEventFire)
        {
            var lBufferSizeLeft = parBuffer.Length;
            var lIndex = 0;
            var lTotal = (double)parBuffer.Length;
            while (lBufferSizeLeft > 0)
            {
                var lBytesCountToCopy = lBufferSizeLeft > WRITE_TO_STREAM_BYTES_COUNT ? WRITE_TO_STREAM_BYTES_COUNT : lBufferSizeLeft;
                parStream.Write(parBuffer, lIndex, lBytesCountToCopy);
                lBufferSizeLeft -= lBytesCountToCopy;
                lIndex += lBytesCountToCopy;
                if (lTotal > 0)
                {
                    var lPercent = lIndex / lTotal;
                    parEventFire(lPercent);
                }
            }
        }

        protected override string FillQueryArgumentExceptionSourceName { get; } = " then a buffer";
    }
}
