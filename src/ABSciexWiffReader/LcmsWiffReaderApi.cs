namespace ABSciexWiffReader
{
  using System.ComponentModel.Composition;
  using WcfRawDataReaderClient;

  /// <summary>
  /// Same reader as CoMetWiffReaderApi, exported under the LCMS contract with its own method
  /// identifier.
  /// </summary>
  [Export("Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod")]
  [ExportMetadata("Name", "AB SCIEX (.Wiff)")]
  [ExportMetadata("MethodIdentifier", "40B8D389-B9AE-42C6-8438-DD03B3938018")]
  public class LcmsWiffReaderApi : SharedReader, ILcmsDataReader, IGenericDataReader
  {
  }
}
