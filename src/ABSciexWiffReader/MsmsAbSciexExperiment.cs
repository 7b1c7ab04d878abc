namespace ABSciexWiffReader
{
  using Clearcore2.Data.DataAccess.SampleData;

  public class MsmsAbSciexExperiment : ValidAbSciexExperiment
  {
    public MsmsAbSciexExperiment(MSExperiment experiment) : base(experiment)
    {
    }

    protected override double CurrentSpectrumPrecursorMz()
    {
      // Product-ion scans report the parent m/z as their precursor.
      return CurrentSpectrum.Info.ParentMZ;
    }
  }
}
