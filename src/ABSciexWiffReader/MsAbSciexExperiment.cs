namespace ABSciexWiffReader
{
  using Clearcore2.Data.DataAccess.SampleData;

  public class MsAbSciexExperiment : ValidAbSciexExperiment
  {
    public MsAbSciexExperiment(MSExperiment experiment) : base(experiment)
    {
    }

    /// <summary>
    /// NaN marks these scans as having no precursor m/z.
    /// </summary>
    protected override double CurrentSpectrumPrecursorMz()
    {
      return double.NaN;
    }
  }
}
