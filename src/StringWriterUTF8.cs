/*
 * A StringWriter that reports UTF-8 rather than its default UTF-16 encoding.
 */
using System.IO;
using System.Text;

public class StringWriterUTF8 : StringWriter {
	public override Encoding Encoding {
		get { return Encoding.UTF8; }
	}
}
