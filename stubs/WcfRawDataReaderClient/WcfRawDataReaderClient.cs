// Stand-in for the reader interfaces of Nonlinear's LC-MS and metabolomics importer, the program that
// loads this plug-in. Only what the plug-in and the importer call is here.
namespace Nonlinear.RawDataReader.Interfaces
{
  using System;

  public enum Polarity
  {
    Positive,
    Negative,
    Unspecified
  }

  public enum ProfiledOrCentroided
  {
    Profiled,
    Centroided
  }

  public class ScanDescription
  {
    public ScanDescription(TimeSpan retentionTime, int scanNumber, int msOrder, double precursorMZ, ProfiledOrCentroided profiledOrCentroid, Polarity polarity, int percentComplete)
    {
      RetentionTime = retentionTime;
      ScanNumber = scanNumber;
      MsOrder = msOrder;
      PrecursorMZ = precursorMZ;
      ProfiledOrCentroid = profiledOrCentroid;
      Polarity = polarity;
      PercentComplete = percentComplete;
    }

    public TimeSpan RetentionTime { get; private set; }

    public int ScanNumber { get; private set; }

    public int MsOrder { get; private set; }

    public double PrecursorMZ { get; private set; }

    public ProfiledOrCentroided ProfiledOrCentroid { get; private set; }

    public Polarity Polarity { get; private set; }

    public int PercentComplete { get; set; }
  }
}

namespace WcfRawDataReaderClient
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using Nonlinear.RawDataReader.Interfaces;

  public interface ITraceReader : IDisposable
  {
    ISingleBinScanData TryNextTrace();
  }

  public interface ISingleBinScanData
  {
    ScanDescription ScanDescription { get; }

    float[] Masses { get; }

    float[] Intensities { get; }
  }

  public class SingleBinScanData : ISingleBinScanData
  {
    public SingleBinScanData(float[] masses, float[] intensities, ScanDescription scanDescription)
    {
      Masses = masses;
      Intensities = intensities;
      ScanDescription = scanDescription;
    }

    public ScanDescription ScanDescription { get; private set; }

    public float[] Masses { get; private set; }

    public float[] Intensities { get; private set; }
  }

  public interface ILcmsDataReader
  {
  }

  public interface IMetabolomicsDataReader
  {
  }

  /// <summary>
  /// What the importer calls on a reader: its file filter, the samples of a file, a trace reader for
  /// one sample and the streams that identify that sample.
  /// </summary>
  public interface IGenericDataReader
  {
    string FileFilter { get; }

    IEnumerable<IDictionary<string, object>> Samples(string fileName);

    ITraceReader OpenTraceReader(string fileName, byte[] parameters);

    IEnumerable<Stream> Streams(string fileName);
  }

  public static class ImportExportHelper
  {
    public const string FileName = "FileName";
    public const string Description = "Description";
    public const string Parameters = "Parameters";

    /// <summary>
    /// One sample for the importer to import.
    /// </summary>
    public static IDictionary<string, object> ImportedFile(string fileName, string description, byte[] parameters)
    {
      return new Dictionary<string, object>
        {
          { FileName, fileName },
          { Description, description },
          { Parameters, parameters }
        };
    }
  }

  public abstract class GenericFileReader<TTraceReader> : IGenericDataReader where TTraceReader : ITraceReader
  {
    public string FileFilter
    {
      get
      {
        return OpenFileFilter;
      }
    }

    protected abstract string OpenFileFilter { get; }

    protected abstract TTraceReader CreateTraceReader(string fileName, byte[] parameters);

    public IEnumerable<IDictionary<string, object>> Samples(string fileName)
    {
      return CreateSample(fileName);
    }

    public ITraceReader OpenTraceReader(string fileName, byte[] parameters)
    {
      return CreateTraceReader(fileName, parameters);
    }

    protected virtual IEnumerable<IDictionary<string, object>> CreateSample(string fileName)
    {
      return new[] { ImportExportHelper.ImportedFile(fileName, string.Empty, new byte[0]) };
    }

    public virtual IEnumerable<Stream> Streams(string fileName)
    {
      return new List<Stream> { File.OpenRead(fileName) };
    }
  }
}
