/*
 * Reads the signing time from an encoded CMS signed message, given either as base64 text or as raw
 * bytes.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace CryptProvider
{
  public static class GeneralLogic
  {
    public static DateTime? GetSignTime(string content)
    {
      return GetSignTime(Convert.FromBase64String(content));
    }
    public static DateTime? GetSignTime(byte[] content)
    {
      DateTime? result = null;
      ContentInfo contentInfo = new ContentInfo(content);
      SignedCms signedCms = new SignedCms();
      // contentInfo.Content holds the input bytes, so those bytes are decoded as the signed
      // message. Invalid input makes Decode throw.
      signedCms.Decode(contentInfo.Content);

      foreach (SignerInfo signerInfo in signedCms.SignerInfos)
      {
        foreach (CryptographicAttributeObject attribute in signerInfo.SignedAttributes)
        {
          // Signers and attributes are scanned in order. The result stays null when no signer has
          // a readable signing-time attribute.
          if (attribute.Oid.Value == CryptoConstants.CONST_Pkcs9SigningTime_Oid && attribute.Values.Count > 0)
          {
            Pkcs9SigningTime signingTime = attribute.Values[0] as Pkcs9SigningTime;
            if(signingTime != null)
            {
              // The first signer's signing time is the result.
              return signingTime.SigningTime.ToLocalTime();
            }
          }
        }
      }
      return result;
    }
  }
}
