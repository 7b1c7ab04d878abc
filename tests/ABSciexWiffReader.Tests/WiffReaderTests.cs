namespace ABSciexWiffReader.Tests
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition.Hosting;
  using System.IO;
  using System.Linq;
  using System.Text.Json;
  using Nonlinear.RawDataReader.Interfaces;
  using WcfRawDataReaderClient;
  using Xunit;

  public class WiffReaderTests : IDisposable
  {
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own temporary directory,
    /// and Dispose deletes it.
    /// </summary>
    private readonly string directory = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
      Directory.Delete(directory, true);
    }

    [Fact]
    public void BothExportsAreFoundUnderTheImportersContracts()
    {
      using (var container = new CompositionContainer(new AssemblyCatalog(typeof(SharedReader).Assembly)))
      {
        var contracts = new Dictionary<string, string>
          {
            { "Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod", "40B8D389-B9AE-42C6-8438-DD03B3938018" },
            { "Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod", "B446A4B4-1457-458E-A818-9E8FEEE86E88" }
          };
        foreach (var contract in contracts)
        {
          var export = Assert.Single(container.GetExports<object, IDictionary<string, object>>(contract.Key));
          Assert.Equal("AB SCIEX (.Wiff)", export.Metadata["Name"]);
          Assert.Equal(contract.Value, export.Metadata["MethodIdentifier"]);
          Assert.Equal("Wiff files (*.wiff)|*.wiff", ((IGenericDataReader)export.Value).FileFilter);
        }
      }
    }

    [Fact]
    public void TraceReaderMergesExperimentsInRetentionTimeOrder()
    {
      // Merged by retention time, the five scans run 0.2, 0.5, 1.0, 1.5, 2.5. Only three traces
      // are expected: the MRM scan at 0.2 and the peakless scan at 1.5 give none. Both still count
      // in the numbering, so the traces are numbers 2, 3 and 5. Percent complete is the number
      // over 5: 2/5 = 40, 3/5 = 60, 5/5 = 100.
      var file = Wiff(Sample("Run",
        Experiment("MS", "Positive", Scan(0.5, true, 0, 100.5), Scan(1.5, true, 0), Scan(2.5, true, 0, 300.5, 301.5)),
        Experiment("Product", "Positive", Scan(1.0, false, 200.25, 50.5)),
        Experiment("MRM", "Positive", Scan(0.2, true, 0, 80.5)),
        Experiment("MS", "Positive")));
      var reader = new LcmsWiffReaderApi();
      var sample = Assert.Single(reader.Samples(file));

      using (var traces = reader.OpenTraceReader((string)sample[ImportExportHelper.FileName], (byte[])sample[ImportExportHelper.Parameters]))
      {
        var scans = new[] { traces.TryNextTrace(), traces.TryNextTrace(), traces.TryNextTrace() };
        Assert.Null(traces.TryNextTrace());
        var descriptions = scans.Select(s => s.ScanDescription).ToList();
        Assert.Equal(new[] { 0.5, 1.0, 2.5 }, descriptions.Select(d => d.RetentionTime.TotalMinutes));
        Assert.Equal(new[] { 2, 3, 5 }, descriptions.Select(d => d.ScanNumber));
        Assert.Equal(new[] { 40, 60, 100 }, descriptions.Select(d => d.PercentComplete));
        // A parent m/z of 0 is expected to come back as NaN.
        Assert.Equal(new[] { double.NaN, 200.25, double.NaN }, descriptions.Select(d => d.PrecursorMZ));
        Assert.Equal(new[] { ProfiledOrCentroided.Centroided, ProfiledOrCentroided.Profiled, ProfiledOrCentroided.Centroided }, descriptions.Select(d => d.ProfiledOrCentroid));
        Assert.Equal(new[] { 300.5f, 301.5f }, scans[2].Masses);
        // Scan gives each peak ten times its m/z as intensity: 300.5 gives 3005.
        Assert.Equal(new[] { 3005f, 3015f }, scans[2].Intensities);
      }
    }

    [Fact]
    public void EachSampleIsListedUnderADecoratedNameThatOpensIt()
    {
      var file = Wiff(Sample("Blank", Experiment("MS", "Positive", Scan(1.0, true, 0, 60.5))), Sample("QC", Experiment("MS", "Positive", Scan(1.0, true, 0, 70.5))));
      var reader = new CoMetWiffReaderApi();

      var names = reader.Samples(file).Select(s => (string)s[ImportExportHelper.FileName]).ToList();
      // A file with several samples lists one name per sample, built from the file name and the
      // sample index and placed in the file's directory. Opening such a name reads only that
      // sample.
      Assert.Equal(new[] { Path.Combine(directory, "run_Sample0._Sample0_wiff"), Path.Combine(directory, "run_Sample1._Sample1_wiff") }, names);
      using (var traces = reader.OpenTraceReader(names[1], new byte[0]))
      {
        Assert.Equal(70.5f, Assert.Single(traces.TryNextTrace().Masses));
      }

      // A file with a single sample is listed under its own path, undecorated.
      file = Wiff(Sample("Blank", Experiment("MS", "Positive", Scan(1.0, true, 0, 60.5))));
      Assert.Equal(file, Assert.Single(reader.Samples(file))[ImportExportHelper.FileName]);
    }

    [Fact]
    public void IdentityStreamsEndWithTheSampleNameAndIndex()
    {
      var file = Wiff(Sample("Blank", Experiment("MS", "Positive")), Sample("QC", Experiment("MS", "Positive")));
      var reader = new LcmsWiffReaderApi();

      var streams = reader.Streams((string)reader.Samples(file).Last()[ImportExportHelper.FileName]).ToList();
      using (var sampleName = new StreamReader(streams.Last()))
      {
        // The last stream holds the sample name followed by its index: "QC" and 1.
        Assert.Equal("QC1", sampleName.ReadToEnd());
      }
      streams.ForEach(s => s.Dispose());
    }

    [Fact]
    public void UnknownExperimentTypesAndMissingFilesAreInvalidOperations()
    {
      var reader = new LcmsWiffReaderApi();
      // 9 is not a defined ExperimentType. JsonStringEnumConverter still accepts the number, so
      // the failure is expected when the trace reader is opened, not when the file is read.
      var file = Wiff(Sample("Run", Experiment(9, "Positive", Scan(1.0, true, 0, 60.5))));

      Assert.Throws<InvalidOperationException>(() => reader.OpenTraceReader(file, new byte[0]));
      // Assert.Throws only sees exceptions thrown during the call. Samples must therefore fail at
      // once on a missing file, not when its result is enumerated.
      Assert.Throws<InvalidOperationException>(() => reader.Samples(Path.Combine(directory, "missing.wiff")));
    }

    [Fact]
    public void NegativeAndNAPolaritiesBecomeNegativeAndUnspecified()
    {
      var file = Wiff(Sample("Run", Experiment("MS", "Negative", Scan(1.0, true, 0, 60.5)), Experiment("Precursor", "NA", Scan(2.0, true, 0, 70.5))));

      using (var traces = new LcmsWiffReaderApi().OpenTraceReader(file, new byte[0]))
      {
        Assert.Equal(Polarity.Negative, traces.TryNextTrace().ScanDescription.Polarity);
        // The second experiment's scan is at 2.0 minutes, so it comes second. Its "NA" polarity is
        // expected as Unspecified.
        Assert.Equal(Polarity.Unspecified, traces.TryNextTrace().ScanDescription.Polarity);
      }
    }

    [Fact]
    public void SetKeyTurnsObfuscatedBytesBackIntoTheString()
    {
      var obfuscated = new NldKey("a made-up pad").Obfuscate("a made-up string").Select(b => (int)b).ToArray();

      Assert.Equal("a made-up string", new NldKey("a made-up pad").SetKey(obfuscated));
    }

    private string Wiff(params object[] samples)
    {
      var path = Path.Combine(directory, "run.wiff");
      // The anonymous objects serialize to the property names the JSON Batch is read from:
      // Samples, Name, MassSpectrometerSample, Experiments, Details, Spectra and Info.
      File.WriteAllText(path, JsonSerializer.Serialize(new { Samples = samples }));
      return path;
    }

    private static object Sample(string name, params object[] experiments)
    {
      return new { Name = name, MassSpectrometerSample = new { Experiments = experiments } };
    }

    private static object Experiment(object type, string polarity, params object[] scans)
    {
      return new { Details = new { ExperimentType = type, Polarity = polarity }, Spectra = scans };
    }

    /// <summary>
    /// A scan with peaks at the given m/z values, each with ten times its m/z as intensity.
    /// </summary>
    private static object Scan(double minutes, bool centroided, double parentMz, params double[] masses)
    {
      return new
        {
          Info = new { StartRT = minutes, CentroidMode = centroided, ParentMZ = parentMz },
          X = masses,
          Y = masses.Select(m => m * 10).ToArray()
        };
    }
  }
}
