namespace ABSciexWiffReader
{
  using System;
  using Clearcore2.Data;
  using Clearcore2.Data.DataAccess.SampleData;
  using WcfRawDataReaderClient;

  /// <summary>
  /// Cursor over one experiment's spectra. The index starts at -1 so the constructor's NextScan
  /// loads scan 0, leaving CurrentSpectrum set, or null if there are no scans.
  /// </summary>
  public abstract class AbSciexExperiment
  {
    private int currentSpectrumIndex = -1;

    protected AbSciexExperiment(MSExperiment experiment)
    {
      Experiment = experiment;
      ScanCount = experiment.Details.NumberOfScans;
      NextScan();
    }

    public abstract ISingleBinScanData CreateCurrentScan(int nextScanNumber);

    #region Properties

    public int ScanCount { get; private set; }

    public MSExperiment Experiment { get; private set; }

    public MassSpectrum CurrentSpectrum { get; private set; }

    public TimeSpan CurrentScanRetentionTime { get; private set; }

    #endregion

    /// <summary>
    /// Past the last scan the retention time becomes TimeSpan.MaxValue, so this experiment never
    /// wins the earliest-time pick, and false is returned.
    /// </summary>
    public bool NextScan()
    {
      currentSpectrumIndex++;

      if (currentSpectrumIndex < ScanCount)
      {
        CurrentSpectrum = Experiment.GetMassSpectrum(currentSpectrumIndex);
        CurrentScanRetentionTime = TimeSpan.FromMinutes(CurrentSpectrum.Info.StartRT);
      }
      else
      {
        CurrentScanRetentionTime = TimeSpan.MaxValue;
        CurrentSpectrum = null;
      }

      return CurrentSpectrum != null;
    }
  }
}
