namespace ABSciexWiffReader
{
  using Clearcore2.Data.DataAccess.SampleData;
  using WcfRawDataReaderClient;

  /// <summary>
  /// Used for SIM and MRM experiments: their scans are stepped through but never produce data.
  /// </summary>
  public class IgnoreAbSciexExperiment : AbSciexExperiment
  {
    public IgnoreAbSciexExperiment(MSExperiment experiment) : base(experiment)
    {
    }

    public override ISingleBinScanData CreateCurrentScan(int nextScanNumber)
    {
      // we do not know how to read this, simply pass
      return null;
    }
  }
}
