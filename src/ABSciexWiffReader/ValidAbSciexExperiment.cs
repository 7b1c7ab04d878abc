namespace ABSciexWiffReader
{
  using System;
  using System.Linq;
  using Clearcore2.Data.DataAccess.SampleData;
  using Nonlinear.RawDataReader.Interfaces;
  using WcfRawDataReaderClient;

  /// <summary>
  /// Turns the current spectrum into scan data. Subclasses supply only the precursor m/z.
  /// </summary>
  public abstract class ValidAbSciexExperiment : AbSciexExperiment
  {
    protected ValidAbSciexExperiment(MSExperiment experiment)
      : base(experiment)
    {
    }

    public override ISingleBinScanData CreateCurrentScan(int nextScanNumber)
    {
      // Needs CurrentSpectrum to be set. TryNextTrace only asks experiments that still have a
      // current scan.
      var ions = CurrentSpectrum.GetActualXValues();
      var intensities = CurrentSpectrum.GetActualYValues();

      // do not report empty scans. neither Thermo nor Analyst can handle these in the demo file. DAtaMerge and 
      // StorageFacility will fail, when accessing them
      if (ions.Length == 0)
        return null;

      var mode = CurrentSpectrum.Info.CentroidMode ? ProfiledOrCentroided.Centroided : ProfiledOrCentroided.Profiled;
      var polarity = ConvertPolarityType(Experiment.Details.Polarity);
      var precursorMz = CurrentSpectrumPrecursorMz();

      // msOrder is always 0 here, and percentComplete stays -1 until WiffFileTraceReader fills it
      // in.
      var scanDescription = new ScanDescription(CurrentScanRetentionTime, nextScanNumber, msOrder: 0, precursorMZ: precursorMz, profiledOrCentroid: mode, polarity: polarity, percentComplete: -1);

      // m/z and intensity values are narrowed from double to float.
      return new SingleBinScanData(ions.Select(i => (float)i).ToArray(), intensities.Select(i => (float)i).ToArray(), scanDescription);
    }

    protected abstract double CurrentSpectrumPrecursorMz();

    private static Nonlinear.RawDataReader.Interfaces.Polarity ConvertPolarityType(MSExperimentInfo.PolarityEnum polarity)
    {
      switch (polarity)
      {
        case MSExperimentInfo.PolarityEnum.Positive:
          return Nonlinear.RawDataReader.Interfaces.Polarity.Positive;
        case MSExperimentInfo.PolarityEnum.Negative:
          return Nonlinear.RawDataReader.Interfaces.Polarity.Negative;
        case MSExperimentInfo.PolarityEnum.NA:
          return Nonlinear.RawDataReader.Interfaces.Polarity.Unspecified;
      }
      // Any polarity other than the three handled values fails the scan.
      throw new InvalidOperationException("Unknown polarity type");
    }
  }
}
