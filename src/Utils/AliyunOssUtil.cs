/*
 * Uploads a local file to the configured OSS endpoint with a single signed PUT and returns the
 * object's address. The signature covers the same content type, date and path that are then put on
 * the request, so any change to one must be made to both.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace 文字转语音.Utils
{
    /// <summary>
    /// 阿里云OSS上传，按OSS的签名方式（Authorization: OSS AccessKeyId:Signature）PUT文件。
    /// </summary>
    public static class AliyunOssUtil
    {
        /// <summary>
        /// 把本地文件上传为objectName，返回其地址。
        /// </summary>
        public static Uri upload(string objectName, string localPath)
        {
            string ossUrl = UserInfo.GetSettingString("OssUrl");
            Uri uri = new Uri(ossUrl + objectName);
            // The bucket name is taken as the first label of the host; for example, host "b1.x.y"
            // gives "b1".
            string bucket = uri.Host.Split('.')[0];
            string contentType = "application/octet-stream";
            // A single UtcNow value feeds both the signed string and the Date header, because two
            // separate reads could differ and the signature would no longer match.
            DateTime date = DateTime.UtcNow;
            // 签名串：VERB\nContent-MD5\nContent-Type\nDate\n/bucket/object，HMAC-SHA1后Base64
            string stringToSign = "PUT\n\n" + contentType + "\n" + date.ToString("r") + "\n/" + bucket + "/" + objectName;
            string signature;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(UserInfo.GetSettingString("OssAccessKeySecret"))))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
            }
            // The whole file is read into memory, so ContentLength can be set before the request
            // stream opens.
            byte[] data = File.ReadAllBytes(localPath);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "PUT";
            request.ContentType = contentType;
            request.Date = date;
            request.Headers["Authorization"] = "OSS " + UserInfo.GetSettingString("OssAccessKeyId") + ":" + signature;
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            // The response is only fetched and disposed. GetResponse throws WebException on an
            // error status such as 403, so a failed upload surfaces as an exception, not a return
            // value.
            using (request.GetResponse())
            {
            }
            return uri;
        }
    }
}
