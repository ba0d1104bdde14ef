/*
 * Checks helper routines with one behaviour per test: rounding and integer arithmetic, string and
 * CSV utilities, the calculator, compression and encryption, deep copying, collections, view
 * traversal, menus, localization and the trace file. Tests that use Helper start the test server
 * first. The localization test changes the process-wide user language and leaves it at en-US.
 */
using System.Globalization;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.Logic;
using Cysaria.Tasman.Api.Util;
using Directory = System.IO.Directory;
using Path = System.IO.Path;

namespace Tests;

public class HelperTests
{
    [Fact]
    public void RoundingKeepsTheSign()
    {
        // Rounding goes to the nearest multiple of the step and keeps the sign: -7.3 / 0.5 = -14.6
        // becomes -15 steps, giving -7.5, and the midpoint -1.235 goes away from zero to -1.24.
        Assert.Equal(-1200m, Numeric.Round(-1234m, 100m));
        Assert.Equal(-7.5m, Numeric.Round(-7.3m, 0.5m));
        Assert.Equal(-1.24m, Numeric.Round(-1.235m, 0.01m));
        // The > direction rounds up: 1234 lies between 1200 and 1250, so it becomes 1250.
        Assert.Equal(1250m, Numeric.Round(1234m, 50m, ">"));
        Assert.Equal((2, 1, 8m), (Numeric.Div(7, 3), Numeric.Mod(7, 3), Numeric.Power(2m, 3m)));
        // Div drops the fraction: 7.5 / 2 = 3.75 gives 3.
        Assert.Equal(3m, 7.5m.Div(2m));
    }

    [Fact]
    public void PlaceholdersUpToTenAreReplaced()
    {
        object[] values = ["a", "b", "c", "d", "e", "f", "g", "h", "i", "j"];
        // %10 is read as one placeholder for the tenth value, not as %1 followed by a 0.
        Assert.Equal("j a", TasmanString.StrSubStNo("%10 %1", values));
    }

    [Fact]
    public void StringFunctionsWork()
    {
        // Positions are 1-based; CopyStr clips the length to the text and returns empty when the
        // start is past the end.
        Assert.Equal(3, TasmanString.StrPos("abcde", "cd"));
        Assert.Equal("bc", TasmanString.CopyStr("abc", 2, 10));
        Assert.Equal("", TasmanString.CopyStr("abc", 5, 2));
        Assert.Equal("ab***", TasmanString.PadStr("ab", 5, "*"));
        Assert.Equal("abc", TasmanString.DelChr("  abc  ", "<>", " "));
        // The number grows by a digit instead of wrapping.
        Assert.Equal("A10", TasmanString.IncreaseNumberInText("A9"));
        Assert.Equal("two", TasmanString.SelectStr(2, "one,two,three"));
        Assert.Equal("x-y", TasmanString.ConvertStr("x_y", "_", "-"));
        // With weights 1, 3, 1, 3 the digits sum to 1+6+3+12 = 22, and 8 is the digit that lifts
        // this to the next multiple of ten, 30.
        Assert.Equal(8, TasmanString.StrChecksum("1234", "1313"));
    }

    [Fact]
    public void CalculatorGivesSmallQuotients()
    {
        // Quotients keep small decimals exactly, while CalculateLong rounds 7 / 2 = 3.5 up to 4
        // rather than cutting it to 3.
        Assert.Equal(0.00001m, Calculator.CalculateDecimal("1/100000"));
        Assert.Equal(123m, Calculator.CalculateDecimal("41*(1+2)"));
        Assert.Equal(4L, Calculator.CalculateLong("7/2"));
    }

    [Fact]
    public void TextIsCompressedEncodedAndEncrypted()
    {
        TestServer.Start();
        var text = string.Concat(Enumerable.Repeat("payroll ", 20));
        Assert.Equal(text, Compression.DecompressString(Compression.CompressString(text)));
        Assert.Equal("äb", Cryptography.DecodeBase64(Cryptography.EncodeBase64("äb")));
        var helper = new Helper();
        var secret = helper.Encrypt("salary", "pass");
        Assert.NotEqual("salary", secret);
        Assert.Equal("salary", helper.Decrypt(secret, "pass"));
        // Decrypting with another password must throw rather than return altered text.
        Assert.ThrowsAny<Exception>(() => helper.Decrypt(secret, "wrong"));
        // Places returns only the separator and the fraction digits, cut rather than rounded:
        // 3.146 to two places gives 14, not 15.
        Assert.Equal(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "14", helper.Places(3.146m, 2));
    }

    [Fact]
    public void MultilingualTextPicksTheLanguage()
    {
        Assert.Equal("Hallo", Global.ParseTextML("DEU=Hallo;ENU=Hello", LanguageCode.Deu));
        Assert.Equal("Hello", Global.ParseTextML("DEU=Hallo;ENU=Hello", LanguageCode.Enu));
        // Localize picks the text for the user language declared just before, so each assert
        // follows the preceding declaration.
        CultureStore.DeclareUserLanguage(CultureInfo.GetCultureInfo("de-DE"));
        Assert.Equal("Hallo", "DEU=Hallo;ENU=Hello".Localize());
        CultureStore.DeclareUserLanguage(CultureInfo.GetCultureInfo("en-US"));
        Assert.Equal("Hello", "DEU=Hallo;ENU=Hello".Localize());
    }

    /// <summary>
    /// Box covers what DeepCopy has to rebuild: an array, a list, a parent back-reference and a
    /// Label that only the constructor can set.
    /// </summary>
    public class Box
    {
        public Box[] Children;
        public List<Box> More = [];
        public string Name;
        public Box Parent;
        public Box() { }
        public Box(string label) => Label = label;
        public string Label { get; }
    }

    public class Crate : Box
    {
        public Crate() { }
        public Crate(string label) : base(label) { }
    }

    [Fact]
    public void DeepCopyCopiesArraysAndListsOfOwnTypes()
    {
        var box = new Box { Name = "root", Children = [new Box { Name = "a" }], More = [new Box { Name = "b" }] };
        var copy = Global.DeepCopy(box);
        Assert.Equal(("a", "b"), (copy.Children[0].Name, copy.More[0].Name));
        Assert.NotSame(box.Children[0], copy.Children[0]);
        var crate = new Crate("lid") { Children = [new Box()] };
        crate.Children[0].Parent = crate;
        // The Crate copy keeps its constructor-only Label, and the child's parent is the copy
        // itself, not the original.
        var crateCopy = Global.DeepCopy(crate);
        Assert.Equal("lid", crateCopy.Label);
        Assert.Same(crateCopy, crateCopy.Children[0].Parent);
    }

    [Fact]
    public void FilesAreWrittenAndRead()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var csv = Path.Combine(folder, "a.csv");
        FileHandling.WriteCsvFile(csv, [["a", "b"]]);
        FileHandling.AppendCsvLine(csv, ["1", "2"]);
        FileHandling.AppendCsvLine(csv, ["3", "4"]);
        Assert.Equal([["a", "b"], ["1", "2"], ["3", "4"]], FileHandling.ReadCsvFile(csv));

        var text = Path.Combine(folder, "a.txt");
        FileHandling.WriteTextFileLines(text, ["one", "two", "three"]);
        // Line indexes count from 0, so index 1 is the second line.
        Assert.Equal("two", FileHandling.ReadTextFileSingleLine(text, 1));

        var fixedWidth = Path.Combine(folder, "a.dat");
        FileHandling.WriteTextFile(fixedWidth, "AB123\nCD4");
        // With widths 2 and 3, the second line CD4 splits into CD and the shorter last field 4.
        Assert.Equal(["CD", "4"], FileHandling.ReadFixedWidthFile(fixedWidth, true, 2, 3)[1]);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ThreadSafeListRemovesOnlyAMatch()
    {
        var list = new ThreadSafeList<int>();
        list.Add(0);
        list.Add(1);
        list.Add(2);
        list.Remove(x => x > 5);
        list.Remove(x => x == 1);
        Assert.Equal([0, 2], list.ToList());
    }

    [Fact]
    public void ResultMapsTheSideThatIsSet()
    {
        // Map carries whichever side is set into the new type pair: the data of Okay or the error
        // of Fail.
        Assert.Equal(5L, Result<int, string>.Map<long, string>(Result<int, string>.Okay(5)).Data);
        Assert.Equal("bad", Result<int, string>.Map<long, string>(Result<int, string>.Fail("bad")).Error);
    }

    [Fact]
    public void TraverseVisitsEveryControlOfTheType()
    {
        var view = new DetailView
        {
            Categories = [new Category { Contents = [
                new Line { Controls = [new Text(), new ViewButton()] },
                new Region { Lines = [new Line { Controls = [new Text()] }] }] }]
        };
        var controls = 0;
        var texts = 0;
        view.Traverse<Control>(_ => controls++);
        view.Traverse<Text>(_ => texts++);
        // Traversal also reaches controls nested in a region's lines: three controls in all, two
        // of them Text.
        Assert.Equal((3, 2), (controls, texts));
    }

    [Fact]
    public void ArraysAreCreatedCleanedCompressedAndReset()
    {
        TestServer.Start();
        var helper = new Helper();
        // String arrays are created and cleaned with empty strings instead of nulls.
        Assert.Equal(["", ""], helper.CreateArray<string>(2));
        string[] names = ["a", null, "", "b"];
        helper.CleanUpArray(names);
        Assert.Equal(["a", "", "", "b"], names);
        string[] sparse = [null, "x", null, "y"];
        // CompressArray moves the non-null entries to the front in their order and fills the rest
        // of a string array with empty strings.
        helper.CompressArray<string>(sparse);
        Assert.Equal(["x", "y", "", ""], sparse);
        var dates = new DateTime[2];
        helper.Reset(dates);
        // Reset sets the dates to BaseController.MinDate rather than to DateTime's default value.
        Assert.Equal(BaseController.MinDate, dates[1]);
    }

    [Fact]
    public void HashMapKeepsOneValuePerKey()
    {
        var map = new HashMap<string, int>();
        map.Add("a", 1);
        // Add refuses a duplicate key with HashMapException, AddOrReplace overwrites, and a
        // missing key reads as the type default 0.
        Assert.Throws<HashMapException>(() => map.Add("a", 2));
        map.AddOrReplace("a", 3);
        Assert.Equal((3, 0, 1), (map["a"], map.GetOrDefault("b"), map.Count));
        var version = map.Version;
        map.GetOrAdd("c", 4);
        Assert.NotEqual(version, map.Version);
        var joined = new HashMap<JoinedPrimaryKey, string>();
        joined.Add(new JoinedPrimaryKey { Items = [new DataItem(1, 0), new DataItem(2, 529)] }, "first");
        // A joined key whose item values differ from the stored key is not found.
        Assert.False(joined.ContainsKey(new JoinedPrimaryKey { Items = [new DataItem(1, 1), new DataItem(2, 0)] }));
    }

    [Fact]
    public void MenuAndSortingAreFound()
    {
        var menu = new Menu { Menus = [new MenuItem { Children = [new MenuItem { TargetId = 7 }] }] };
        Assert.Equal(7, MenuUtil.ScanMenu(menu, item => item.TargetId == 7).TargetId);
        var model = new Model { Properties = [new Property(1, "No", DataType.Code), new Property(2, "Name", DataType.Text)] };
        // Field2,Field1 names the properties by id in sort order, which gives Name then No.
        Assert.Equal(["Name", "No"], TableFilterUtil.CreateSorting(new OrderBy { Properties = "Field2,Field1" }, model));
        model.Localization = "ENU=Article";
        Assert.Equal("Article", new View().GetEvaluatedTitle(model, new DataRow(1, "A1")));
    }

    [Fact]
    public void StringExtensionsCompare()
    {
        Assert.Equal("a-1", "{0}-{1}".Format("a", 1));
        Assert.True("b".Greater("a"));
        Assert.True("a".LessEqual("a"));
        Assert.True("x".In("y", "x"));
        Assert.False(3.In(1, 2));
    }

    [Fact]
    public void TraceFileRecordsFunctionsAndMessages()
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "trace.txt");
        Debugger.Open(file, "Tests", "1.0");
        Debugger.AddFunction(DateTime.Now, DateTime.Now, "Pay", [new Debugger.DebuggerFunctionParameter("amount", "5")], "ok");
        Debugger.AddMessage("done");
        Debugger.Close();
        var trace = System.IO.File.ReadAllText(file);
        Assert.Contains("Call Function: Pay", trace);
        Assert.Contains("Parameter amount: 5", trace);
        Assert.Contains("done", trace);
    }

    [Fact]
    public void DirectedRoundingOfNegativeNumbersFollowsTheNumberLine()
    {
        // Directed rounding follows the number line. With <, values go down: -7.3 becomes -8 and
        // -1.21 becomes -1.3. With >, values go up: -1234 becomes -1200.
        Assert.Equal(-8m, Numeric.Round(-7.3m, 1m, "<"));
        Assert.Equal(-1.3m, Numeric.Round(-1.21m, 0.1m, "<"));
        Assert.Equal(-1200m, Numeric.Round(-1234m, 50m, ">"));
    }

    [Fact]
    public void CompressArrayMovesNullsOfAnyTypeToTheEnd()
    {
        TestServer.Start();
        Box first = new(), second = new();
        Box[] boxes = [first, null, second];
        new Helper().CompressArray(boxes);
        Assert.Equal([first, second, null], boxes);
    }

    [Fact]
    public void ResetArrayGivesNullableDatesTheMinimumDate()
    {
        TestServer.Start();
        var dates = new DateTime?[2];
        new Helper().Reset(dates);
        // Nullable dates are also reset to the minimum date rather than left null.
        Assert.Equal(BaseController.MinDate, dates[1]);
    }
}
