/*
 * Builds delimited text row by row in one StringBuilder. A constructor writes the header line
 * first, each AddRow call then appends one line, and ToString returns everything written so far.
 * Columns are joined by the delimiter with none after the last, and every line ends in CRLF. The
 * model constructor also records property ids in column order, so rows read from a ModelController
 * line up with the header.
 */
using System.Text;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Util;

/// <summary>
///     Shared code for creating an csv file
/// </summary>
public class CsvBuilder {
    private readonly StringBuilder builder = new StringBuilder();

    private readonly string delimiter;

    /// <summary>
    /// Property ids in the order of the columns.
    /// </summary>
    private int[] order;

    /// <param name="delimiter">With what we should seperate the columns</param>
    public CsvBuilder(ModelController controller, string delimiter = ";", bool useLocalization = false) {
        this.delimiter = delimiter;
        this.ExtractHeader(controller.Model, useLocalization);
    }

    /// <param name="headers">Header names when they are not part of a given model.</param>
    /// <param name="delimiter">With what we should seperate the columns</param>
    public CsvBuilder(string[] headers, string delimiter = ";") {
        this.delimiter = delimiter;
        this.AddFixedHeader(headers);
    }



    public void AddRow(DataRow row) {
        for (int i = 0; i < row.Items.Count; i++) {
            // A value that throws while being read or formatted is skipped, leaving an empty
            // field; the delimiter is still written so later columns stay aligned.
            try {
                object value = row.Items[i].Value;
                this.builder.Append(DataUtil.Format(value));
            }
            catch { }

            if (i != row.Items.Count - 1) this.builder.Append(this.delimiter);
        }

        this.builder.Append("\r\n");
    }
    

    /// <summary>
    /// Relies on order, which only the model constructor fills. Values are read by property id in
    /// header order, so for ids 4 and 9 with ';' the line is the value of 4, ';', the value of 9,
    /// then CRLF.
    /// </summary>
    public void AddRow(ModelController controller) {
        for (int i = 0; i < this.order.Length; i++) {
            try {
                var value = controller.Row[this.order[i]];
                this.builder.Append(DataUtil.Format(value));
            }
            catch { }

            if (i != this.order.Length - 1) this.builder.Append(this.delimiter);
        }

        this.builder.Append("\r\n");
    }

    public override string ToString() => this.builder.ToString();

    private void AddFixedHeader(string[] headers) {
        for (int i = 0; i < headers.Length; i++) {
            this.builder.Append(headers[i]);
            if (i != headers.Length - 1) this.builder.Append(this.delimiter);
        }

        this.builder.Append("\r\n");
    }

    private void ExtractHeader(Model model, bool useLocalization) {
        this.order = new int[model.Properties.Count];
        for (int i = 0; i < this.order.Length; i++) {
            Property property = model.Properties[i];
            this.order[i] = property.Id;

            this.builder.Append(useLocalization ? property.Localization.Localize() : property.Name);
            if (i != this.order.Length - 1) this.builder.Append(this.delimiter);
        }

        this.builder.Append("\r\n");
    }
}
