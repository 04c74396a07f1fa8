/*
 * Lists and uploads files in an Amazon S3 bucket, optionally under a folder-like key prefix. Each
 * call first resets LastError and LastErrorStr to OK. It then builds a new client from the stored
 * credential profile named by ProfileName and the region chosen through EndPoint, so both must be
 * set before calling. Failures inside the request are kept in LastError and LastErrorStr instead
 * of being thrown, and callers read them after each call.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System.Net;
using Amazon.S3.Transfer;

namespace _CALBEZA_Software
{
  public class _CALBEZA_AWS
  {
    public const string Version = "1.0.0.17189";
    public _CALBEZA.Result LastError { get; private set; }
    public string LastErrorStr { get; private set; }
    public string ProfileName { get; set; }
    public string EndPoint
    {
      set
      {
        // Any name not listed here, including a different capitalisation, selects USEast1. There
        // is no getter, so the chosen region can't be read back.
        switch (value)
        {
          case "USEast1": _EndPoint = Amazon.RegionEndpoint.USEast1; break;
          case "USEast2": _EndPoint = Amazon.RegionEndpoint.USEast2; break;
          case "USWest1": _EndPoint = Amazon.RegionEndpoint.USWest1; break;
          case "USWest2": _EndPoint = Amazon.RegionEndpoint.USWest2; break;
          case "EUWest1": _EndPoint = Amazon.RegionEndpoint.EUWest1; break;
          case "EUWest2": _EndPoint = Amazon.RegionEndpoint.EUWest2; break;
          case "SAEast1": _EndPoint = Amazon.RegionEndpoint.SAEast1; break;
          case "APNortheast1": _EndPoint = Amazon.RegionEndpoint.APNortheast1; break;
          case "APNortheast2": _EndPoint = Amazon.RegionEndpoint.APNortheast2; break;
          case "APSouth1": _EndPoint = Amazon.RegionEndpoint.APSouth1; break;
          case "APSoutheast1": _EndPoint = Amazon.RegionEndpoint.APSoutheast1; break;
          case "APSoutheast2": _EndPoint = Amazon.RegionEndpoint.APSoutheast2; break;
          case "CACentral1": _EndPoint = Amazon.RegionEndpoint.CACentral1; break;
          case "CNNorth1": _EndPoint = Amazon.RegionEndpoint.CNNorth1; break;

          default: _EndPoint = Amazon.RegionEndpoint.USEast1; break;
        }
      }
    }

    private Amazon.RegionEndpoint _EndPoint = Amazon.RegionEndpoint.USEast1;

    public _CALBEZA_AWS()
    {
    }

    /// <summary>
    /// Returns the keys under bucket and prefix. When subDir is non-empty, it keeps only keys
    /// inside that folder and returns them relative to it.
    /// </summary>
    public List<string> GetFileListFromS3(string bucket, string subDir, string prefix)
    {
      List<string> FileNames = new List<string>();

      LastError = _CALBEZA.Result.OK;
      LastErrorStr = "OK";

      Amazon.Runtime.AWSCredentials awsCredentials = new StoredProfileAWSCredentials(ProfileName);
      IAmazonS3 client = new AmazonS3Client(awsCredentials, _EndPoint);
      // Results arrive in pages of at most 99 keys. The loop below sets Marker from NextMarker and
      // asks again until a page comes back untruncated.
      ListObjectsRequest request = new ListObjectsRequest
      {
        BucketName = bucket,
        Prefix = prefix,
        MaxKeys = 99
      };

      try
      {
        do
        {
          ListObjectsResponse response = client.ListObjects(request);
          foreach (Amazon.S3.Model.S3Object o in response.S3Objects)
          {
            if (subDir.Length > 0)
            {
              // The folder match ignores case. For example, subDir "audio" and key
              // "Audio/take1.wav" give "take1.wav", and the folder key "audio/" itself gives an
              // empty string.
              if (o.Key.ToLower().StartsWith(subDir.ToLower() + "/") == true)
              {
                FileNames.Add(o.Key.Substring(subDir.Length + 1));
              }
            }
            else
              FileNames.Add(o.Key);
          }

          if (response.IsTruncated)
            request.Marker = response.NextMarker;

          else
            request = null;

        } while (request != null);
      }
      catch (AmazonS3Exception exception)
      {
        // Only AmazonS3Exception is caught here; other exceptions reach the caller. Names gathered
        // before the error are still returned.
        LastError = _CALBEZA.Result.Exception;
        LastErrorStr = exception.Message;
      }
      return FileNames;
    }

    public _CALBEZA.Result GetFileFromS3()
    {

      LastError = _CALBEZA.Result.OK;
      LastErrorStr = "OK";

      return LastError;
    }

    /// <summary>
    /// Uploads a local file to bucket under the key subDir/filename, or just filename when subDir
    /// is null or empty. It returns the same value it stores in LastError.
    /// </summary>
    public _CALBEZA.Result SendFileToS3(string sourcePathname, string bucket, string subDir, string filename)
    {
      LastError = _CALBEZA.Result.OK;
      LastErrorStr = "OK";

      Amazon.Runtime.AWSCredentials awsCredentials = new StoredProfileAWSCredentials(ProfileName);
      IAmazonS3 client = new AmazonS3Client(awsCredentials, _EndPoint);

      Amazon.S3.Transfer.TransferUtility utility = new TransferUtility(client);
      TransferUtilityUploadRequest request = new TransferUtilityUploadRequest();

      if (subDir == "" || subDir == null)
        request.Key = filename;

      else
        request.Key = subDir + "/" + filename;

      request.BucketName = bucket;
      request.FilePath = sourcePathname;

      try
      {
        // The upload runs to completion before returning. Every exception is caught and recorded,
        // not just S3 ones.
        utility.Upload(request);
      }
      catch (Exception exception)
      {
        LastError = _CALBEZA.Result.Exception;
        LastErrorStr = exception.Message;
      }
      return LastError;
    }
  }
}
