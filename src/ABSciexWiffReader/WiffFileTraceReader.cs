namespace ABSciexWiffReader
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Clearcore2.Data;
  using Clearcore2.Data.AnalystDataProvider;
  using Clearcore2.Data.DataAccess.SampleData;
  using Clearcore2.Licensing;
  using WcfRawDataReaderClient;

  /// <summary>
  /// Merges the scans of all experiments in one sample into a single stream ordered by retention
  /// time.
  /// </summary>
  public class WiffFileTraceReader : ITraceReader
  {
    private readonly AnalystWiffDataProvider dataProvider;
    private readonly List<AbSciexExperiment> experiments;
    private int scanNumber;
    private readonly int scanCount;

    /// <summary>
    /// Sets the Clearcore2 license keys once per process, before any member of this class runs.
    /// </summary>
    static WiffFileTraceReader()
    {
      int[] key =
        {
          0, 0, 0, 0
        };

      var keyGenerator = new NldKey("00000000-0000-0000-0000-000000000000");
      LicenseKeys.Keys = new[] { keyGenerator.SetKey(key) };
    }

    ~WiffFileTraceReader()
    {
      Dispose(false);
    }

    /// <summary>
    /// Opens the batch only to list sample names, and always closes the provider, also on failure.
    /// </summary>
    public static IEnumerable<string> SampleNames(string wiffFilePath)
    {
      var dataProvider = new AnalystWiffDataProvider();

      try
      {
        var batch = AnalystDataProviderFactory.CreateBatch(wiffFilePath, dataProvider);
        return batch.GetSampleNames();
      }
      catch (Exception e)
      {
        throw new InvalidOperationException(e.Message, e);
      }
      finally
      {
        dataProvider.Close();
      }
    }

    public WiffFileTraceReader(WiffFileSample wiffFileSample)
    {
      dataProvider = new AnalystWiffDataProvider();

      try
      {
        var batch = AnalystDataProviderFactory.CreateBatch(wiffFileSample.FileName, dataProvider);
        var sample = batch.GetSample(wiffFileSample.SampleIndex);

        var msSample = sample.MassSpectrometerSample;
        // Experiments with no scans are dropped, so each kept one starts with a current spectrum.
        experiments =
          Enumerable.Range(0, msSample.ExperimentCount)
            .Select(e => CreateExperiment(msSample, e))
            .Where(e => e.ScanCount > 0)
            .ToList();

        // Total scans over the kept experiments, used as the denominator of PercentComplete.
        scanCount = experiments.Sum(e => e.ScanCount);
      }
      catch (Exception e)
      {
        // The provider is closed here because the finalizer path never closes it.
        dataProvider.Close();
        dataProvider = null;
        throw new InvalidOperationException(e.Message, e);
      }
    }

    /// <summary>
    /// Maps experiment type to a reader. SIM and MRM scans are skipped, and an unknown type aborts
    /// the open.
    /// </summary>
    private static AbSciexExperiment CreateExperiment(MassSpectrometerSample msSample, int experimentNumber)
    {
      var experiment = msSample.GetMSExperiment(experimentNumber);
      switch (experiment.Details.ExperimentType)
      {
        case (ExperimentType.MS):
        case (ExperimentType.Precursor):
        case (ExperimentType.NeutralGainOrLoss):
          return new MsAbSciexExperiment(experiment);
        case (ExperimentType.Product):
          return new MsmsAbSciexExperiment(experiment);
        case (ExperimentType.SIM):
        case (ExperimentType.MRM):
          return new IgnoreAbSciexExperiment(experiment);
        default:
          throw new InvalidOperationException("Unknown experiment type");
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        dataProvider.Close();
      }
    }

    public ISingleBinScanData TryNextTrace()
    {
      ISingleBinScanData trace = null;

      // Scan numbers also advance for skipped and empty scans, so numbering follows position in
      // the merged stream. A null result means every experiment is exhausted.
      while (trace == null && experiments.Any())
      {
        var next = GetNextExperiment();
        // The scan is read before NextScan moves past it.
        trace = next.CreateCurrentScan(++scanNumber);

        if (!next.NextScan())
          experiments.Remove(next);
      }

      if(trace != null)
        trace.ScanDescription.PercentComplete = (int)Math.Round(100.0 * scanNumber / scanCount);

      return trace;
    }

    private AbSciexExperiment GetNextExperiment()
    {
      AbSciexExperiment next = null;
      var nextScanTime = TimeSpan.MaxValue;
      foreach (var experiment in experiments)
      {
        // Strict less-than keeps the earliest-listed experiment when retention times are equal.
        if (experiment.CurrentScanRetentionTime >= nextScanTime)
          continue;
        next = experiment;
        nextScanTime = experiment.CurrentScanRetentionTime;
      }

      return next;
    }
  }
}
