/*
 * PDF building: PrintPdf renders report models into bytes wrapped in a Result; CreateTestPdf
 * returns raw bytes.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.BusinessLayer.Reports;

namespace TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific
{
    public interface IPdfGenerator
    {
        byte[] CreateTestPdf();
        Result<byte[]> PrintPdf(IEnumerable<PdfReportModel> models);
    }
}
