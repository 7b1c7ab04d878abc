namespace ABSciexWiffReader
{
  using System.ComponentModel.Composition;
  using WcfRawDataReaderClient;

  /// <summary>
  /// This is required for Metabolomics via MEPs
  /// </summary>
  [Export("Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod")]
  [ExportMetadata("Name", "AB SCIEX (.Wiff)")]
  [ExportMetadata("MethodIdentifier", "B446A4B4-1457-458E-A818-9E8FEEE86E88")]
  public class CoMetWiffReaderApi : SharedReader, IMetabolomicsDataReader, IGenericDataReader
  {
  }
}
