/*
 * Daily log header, signature and PDF exchange; most calls take a user or driver id plus a token.
 */
using System;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.Entities.DTO;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;

namespace TELLALIX.Mobile.Core.ServiceLayer.Web
{
    public interface ILogHeaderService
    {
        DailyLogHeader GetLogHeader(int userId, DateTime date, string token);
        bool SetLogHeader(DailyLogHeader header, string token);
        byte[] GetSignature(int userId, string token);
        byte[] GetPdf(int userId, IEnumerable<DateTime> dates, string token);
        ReadytoConfirmLog CheckReadytoConfirmLog(DateTime date, int driverId, string token);
        bool ConfirmLog(bool isSigned, DateTime date, int driverId, string token);

        bool SendSignature(int userId, string token, byte[] signature, string path);


        /// <summary>
        /// Unlike GetPdf, takes no token but an IEncryption, and returns a link string instead of
        /// bytes.
        /// </summary>
        string GetPdfLink(int userId, List<DateTime> dates, IEncryption encryption);
    }
}
