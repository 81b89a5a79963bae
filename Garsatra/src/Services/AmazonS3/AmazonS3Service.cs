/*
 * A view model for an Amazon S3 account. Each setter raises a change notification only when the
 * value differs. The access key ID is kept encrypted in UserName and decrypted on every read of
 * AccessId. Setting BucketName rebuilds the bucket address, clears RegionApproved, sets IsLoggedIn
 * from whether a bucket name is present, and can refresh the Explorer context menu. Validate
 * checks the access key, the decrypted secret key and the region in that order, and throws
 * ArgumentException at the first one that is empty.
 */
using System;
using System.Collections.Generic;
using Core.Common.Services;
using Core.Common.ViewModel.SystemTools;
using Core.Data.Helpers;
using GalaSoft.MvvmLight;
using Garsatra.Services.ServiceEntities;
using Newtonsoft.Json;

namespace Garsatra.Services.AmazonS3
{
    public class AmazonS3Service : ViewModelBase, IService
    {
        /// <summary>
        /// This property is left out of JSON. The encrypted copy in UserName is what gets
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public string AccessId
        {
            get
            {
                // Each read overwrites _accessId with the decryption of UserName, so the setter's
                // equality check compares against the last value read or set.
                _accessId = CryptoHelper.Decrypt(UserName);
                return _accessId;
            }
            set
            {
                if (value == _accessId) return;
                _accessId = value;
                RaisePropertyChanged("AccessId");
                // UserName keeps only the encrypted form and raises no notification of its own.
                UserName = CryptoHelper.Encrypt(value);
            }
        }

        public string SecretId
        {
            get { return _secretId; }
            set
            {
                if (value == _secretId) return;
                _secretId = value;
                RaisePropertyChanged("SecretId");
            }
        }

        public List<string> Buckets
        {
            get { return _buckets; }
            set
            {
                if (value == _buckets) return;
                _buckets = value;
                RaisePropertyChanged("Buckets");
            }
        }

        public string BucketName
        {
            get { return _bucketName ?? (_bucketName = ""); }
            set
            {
                if (value == _bucketName) return;
                // The menu refresh is skipped only while the field is still null, which means
                // neither set nor read yet. Reading BucketName first turns null into "", so a
                // later set does refresh.
                bool needRefreshMenu = _bucketName != null;
                _bucketName = value;
                BucketAddress = string.Format("http://{0}.s3.amazonaws.com", _bucketName);
                // A newly chosen bucket needs its region approved again.
                RegionApproved = false;
                
                // Here IsLoggedIn only means that a bucket name is present.
                IsLoggedIn = !string.IsNullOrEmpty(BucketName);
                RaisePropertyChanged("BucketName");

                if (needRefreshMenu)
                    NewExplorerContextMenuManager.RefreshApplicationItems();
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                if (value == _path)
                    return;
                _path = value;
                RaisePropertyChanged("Path");
            }
        }

        public string BucketAddress
        {
            // _bucketAddress starts as "" rather than null, so this fallback applies only after
            // the field has been set to null.
            get { return _bucketAddress ?? (_bucketAddress = string.Format("http://{0}.s3.amazonaws.com", BucketName)); }
            set
            {
                if (value == _bucketAddress) return;
                _bucketAddress = value;
                RaisePropertyChanged("BucketAddress");
            }
        }

        public string Region
        {
            // A null region reads as "us-east-1", and that default is also written to the field.
            get { return _region ?? (_region = "us-east-1"); }
            set
            {
                if (value == _region) return;
                _region = value;
                RaisePropertyChanged("Region");
            }
        }

        public bool RegionApproved
        {
            get { return _regionApproved; }
            set
            {
                if (value == _regionApproved) return;
                _regionApproved = value;
                RaisePropertyChanged("RegionApproved");
            }
        }

        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                if (value == IsLoggedIn) return;
                _isLoggedIn = value;
                RaisePropertyChanged("IsLoggedIn");
            }
        }

        public ServiceType ServiceType { get; } = ServiceType.AmazonS3;

        public string UserName { get; set; }

        public string Password
        {
            get { return _password; }
            set
            {
                if (value == _password)
                    return;
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public string CurrentFolderLocation
        {
            get { return _currentFolderLocation; }
            set
            {
                if (value == _currentFolderLocation) return;
                _currentFolderLocation = value;
                RaisePropertyChanged("CurrentFolderLocation");
            }
        }

        public string BaseUrl
        {
            get { return _baseUrl; }
            set
            {
                if (value == _baseUrl) return;
                _baseUrl = value;
                RaisePropertyChanged("BaseUrl");
            }
        }

        public void Validate()
        {
            // AccessId decrypts UserName, so this check applies to the stored encrypted key.
            if (string.IsNullOrEmpty(AccessId))
            {
                throw new ArgumentException("Invalid access key ID");
            }
            // Validate expects SecretId to hold an encrypted value and decrypts it here. The
            // setter stores whatever it is given.
            if (string.IsNullOrEmpty(CryptoHelper.Decrypt(SecretId)))
            {
                throw new ArgumentException("Invalid secret access key");
            }
            // Since a null region reads as "us-east-1", this fails only if Region was set to an
            // empty string.
            if (string.IsNullOrEmpty(Region))
            {
                throw new ArgumentException("Invalid region");
            }
        }

        private string _accessId;
        private string _baseUrl = "";
        private string _bucketAddress = "";
        private string _bucketName ;
        private List<string> _buckets;
        private bool _isLoggedIn;
        private string _password = "";
        private string _path = "";
        private string _region;
        private bool _regionApproved;
        private string _secretId;
        private string _currentFolderLocation = "";
    }
}
