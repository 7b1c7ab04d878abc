// Stand-in for AB SCIEX's Clearcore2 data access library. The binary .wiff format cannot be read here:
// this stand-in reads a .wiff written as JSON (see README.md) and holds only what the plug-in calls.
namespace Clearcore2.Licensing
{
  public static class LicenseKeys
  {
    public static string[] Keys { get; set; }
  }
}

namespace Clearcore2.Data.AnalystDataProvider
{
  using System.IO;
  using System.Text.Json;
  using System.Text.Json.Serialization;
  using Clearcore2.Data.DataAccess.SampleData;

  public class AnalystWiffDataProvider
  {
    public void Close()
    {
      // the batch is read whole when it is created, so no file is held open
    }
  }

  public static class AnalystDataProviderFactory
  {
    public static Batch CreateBatch(string path, AnalystWiffDataProvider provider)
    {
      var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
      return JsonSerializer.Deserialize<Batch>(File.ReadAllText(path), options);
    }
  }
}

namespace Clearcore2.Data.DataAccess.SampleData
{
  using System.Linq;

  public enum ExperimentType
  {
    MS,
    Product,
    Precursor,
    NeutralGainOrLoss,
    SIM,
    MRM
  }

  public class Batch
  {
    public Sample[] Samples { get; set; }

    public string[] GetSampleNames()
    {
      return Samples.Select(s => s.Name).ToArray();
    }

    public Sample GetSample(int index)
    {
      return Samples[index];
    }
  }

  public class Sample
  {
    public string Name { get; set; }

    public MassSpectrometerSample MassSpectrometerSample { get; set; }
  }

  public class MassSpectrometerSample
  {
    public MSExperiment[] Experiments { get; set; }

    public int ExperimentCount
    {
      get
      {
        return Experiments.Length;
      }
    }

    public MSExperiment GetMSExperiment(int index)
    {
      return Experiments[index];
    }
  }

  public class MSExperiment
  {
    public MSExperiment(MSExperimentInfo details, MassSpectrum[] spectra)
    {
      Details = details;
      Spectra = spectra;
      Details.NumberOfScans = spectra.Length;
    }

    public MSExperimentInfo Details { get; private set; }

    public MassSpectrum[] Spectra { get; private set; }

    public MassSpectrum GetMassSpectrum(int index)
    {
      return Spectra[index];
    }
  }

  public class MSExperimentInfo
  {
    public enum PolarityEnum
    {
      Positive,
      Negative,
      NA
    }

    public ExperimentType ExperimentType { get; set; }

    public PolarityEnum Polarity { get; set; }

    public int NumberOfScans { get; internal set; }
  }

  public class MassSpectrum
  {
    public MassSpectrumInfo Info { get; set; }

    public double[] X { get; set; }

    public double[] Y { get; set; }

    public double[] GetActualXValues()
    {
      return X;
    }

    public double[] GetActualYValues()
    {
      return Y;
    }
  }

  public class MassSpectrumInfo
  {
    /// <summary>
    /// Start retention time in minutes.
    /// </summary>
    public double StartRT { get; set; }

    public bool CentroidMode { get; set; }

    public double ParentMZ { get; set; }
  }
}
