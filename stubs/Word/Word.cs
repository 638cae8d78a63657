// Stand-in for the Word object model (Microsoft.Office.Interop.Word). Word is the host program and is
// not rebuilt: this holds only the members the add-in calls. A document is kept as its
// WordprocessingML body, read from a .docx package or from the XML that WordOpenXML gives; text
// positions count each paragraph's text followed by "\r", as Word does. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    public enum WdOpenFormat { wdOpenFormatDocument }
    public enum WdSaveOptions { wdDoNotSaveChanges }
    public enum WdUnits { wdStory }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary }
    public enum WdFieldType { wdFieldEmpty }
    public enum WdSaveFormat { wdFormatXPS }
    public enum WdViewType { wdPrintView }

    public class Application
    {
        public Application()
        {
            Documents = new Documents();
            Selection = new Selection(Documents);
        }

        public Documents Documents { get; }
        public Selection Selection { get; }
        public WordBasic WordBasic { get; } = new WordBasic();
        public Document ActiveDocument { get { return Documents.Active; } }
        public Window ActiveWindow { get { return Documents.Active.ActiveWindow; } }
    }

    public class WordBasic
    {
        public PageSetupMargins PageSetupMargins { get; } = new PageSetupMargins();
    }

    public class PageSetupMargins
    {
        public float HeaderDistance { get; set; }
    }

    public class Documents
    {
        private readonly List<Document> open = new List<Document>();
        internal Document Active;

        /// <summary>
        /// Only FileName is read here, and only a .docx package or WordprocessingML XML loads;
        /// ReadOnly, Visible, the passwords and the other arguments are ignored, whereas Word
        /// honours them.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            string path = (string)FileName;
            // Backslashes stand for folders, also in a path that starts with a drive letter.
            byte[] bytes = File.ReadAllBytes(path.Replace('\\', '/'));
            XElement body;
            if (bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K')
            {
                // A .docx package: the body of word/document.xml, and each section's own header.
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes)))
                {
                    body = Part(zip, "word/document.xml").Descendants(W.Ns + "body").First();
                    ZipArchiveEntry rels = zip.GetEntry("word/_rels/document.xml.rels");
                    foreach (XElement reference in body.Descendants(W.Ns + "headerReference")
                        .Where(h => (string)h.Attribute(W.Ns + "type") == "default"))
                    {
                        string id = (string)reference.Attribute(W.R + "id");
                        XElement rel = Part(zip, rels.FullName).Elements().First(r => (string)r.Attribute("Id") == id);
                        reference.Parent.AddAnnotation(Part(zip, "word/" + (string)rel.Attribute("Target")));
                    }
                }
            }
            else
            {
                // The XML that WordOpenXML gives, or a bare document.xml.
                body = XDocument.Load(new MemoryStream(bytes)).Descendants(W.Ns + "body").First();
            }
            return Opened(new Document(this, path, body));
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return Opened(new Document(this, "文書" + (open.Count + 1), new XElement(W.Ns + "body", new XElement(W.Ns + "p"))));
        }

        private static XElement Part(ZipArchive zip, string name)
        {
            using (Stream stream = zip.GetEntry(name).Open())
            {
                return XDocument.Load(stream).Root;
            }
        }

        private Document Opened(Document doc)
        {
            open.Add(doc);
            Active = doc;
            return doc;
        }

        internal void Closed(Document doc)
        {
            open.Remove(doc);
            Active = open.LastOrDefault();
        }
    }

    public class Document
    {
        private readonly Documents documents;
        internal readonly XElement Body;
        internal int SelStart, SelEnd;

        internal Document(Documents owner, string fullName, XElement body)
        {
            documents = owner;
            FullName = fullName;
            Body = body;
        }

        public string FullName { get; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public Sections Sections { get { return new Sections(this); } }
        public PageSetup PageSetup { get; } = new PageSetup();
        public Window ActiveWindow { get; } = new Window();
        /// <summary>
        /// Edits never clear this flag here, whereas Word sets Saved to false as soon as the
        /// document changes.
        /// </summary>
        public bool Saved { get; set; }

        public void Activate() { documents.Active = this; }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // SaveChanges is ignored and nothing is ever saved, whereas Word saves or prompts as
            // SaveChanges asks.
            documents.Closed(this);
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode)
        {
            // Every call throws here, whereas Word writes the document to FileName in FileFormat.
            throw new NotSupportedException("The Word stand-in does not render: saving as " + FileFormat + " is not available.");
        }

        // Each section ends at a paragraph whose properties carry a section break (w:sectPr); the
        // last one ends at the end of the body, whose own w:sectPr closes it.
        internal List<int> SectionEnds()
        {
            List<int> ends = new List<int>();
            int pos = 0;
            foreach (XElement p in W.Paragraphs(Body))
            {
                pos += W.Text(p).Length + 1;
                if (p.Elements(W.Ns + "pPr").Elements(W.Ns + "sectPr").Any())
                {
                    ends.Add(pos);
                }
            }
            ends.Add(pos);
            return ends;
        }
    }

    public class Sections
    {
        private readonly Document doc;

        internal Sections(Document document) { doc = document; }

        public int Count { get { return doc.SectionEnds().Count; } }

        public Section this[int index] { get { return new Section(doc, index); } }

        // Appends a section: the last paragraph takes a section break and a new paragraph follows.
        public Section Add(ref object Range, ref object Start)
        {
            // Range and Start are ignored, so the break always follows the last paragraph, whereas
            // Word puts it at Range.
            XElement last = W.Paragraphs(doc.Body).Last();
            XElement pPr = last.Element(W.Ns + "pPr");
            if (pPr == null)
            {
                pPr = new XElement(W.Ns + "pPr");
                last.AddFirst(pPr);
            }
            pPr.Add(new XElement(W.Ns + "sectPr"));
            W.TopLevel(doc.Body, last).AddAfterSelf(new XElement(W.Ns + "p"));
            return this[Count];
        }
    }

    public class Section
    {
        private readonly Document doc;
        private readonly int index;

        internal Section(Document document, int number)
        {
            doc = document;
            index = number;
        }

        public Range Range
        {
            get
            {
                List<int> ends = doc.SectionEnds();
                return new Range(doc.Body, index == 1 ? 0 : ends[index - 2], ends[index - 1]);
            }
        }

        public HeadersFooters Headers
        {
            get
            {
                // The section's header is kept with its w:sectPr (the next break, or the body's own).
                XElement sectPr = W.Paragraphs(doc.Body).Select(p => p.Element(W.Ns + "pPr")?.Element(W.Ns + "sectPr"))
                    .Where(s => s != null).Concat(doc.Body.Elements(W.Ns + "sectPr")).ElementAtOrDefault(index - 1);
                return new HeadersFooters(sectPr);
            }
        }
    }

    public class HeadersFooters
    {
        private readonly XElement sectPr;

        internal HeadersFooters(XElement sectionProperties) { sectPr = sectionProperties; }

        public HeaderFooter this[WdHeaderFooterIndex index]
        {
            get
            {
                XElement header = sectPr?.Annotation<XElement>();
                if (header == null)
                {
                    header = new XElement(W.Ns + "hdr", new XElement(W.Ns + "p"));
                    sectPr?.AddAnnotation(header);
                }
                return new HeaderFooter(header);
            }
        }
    }

    public class HeaderFooter
    {
        private readonly XElement header;

        internal HeaderFooter(XElement story) { header = story; }

        public Range Range { get { return new Range(header, 0, W.StoryText(header).Length); } }
    }

    public class Range
    {
        private readonly XElement story;
        private readonly Selection owner;

        internal Range(XElement storyElement, int start, int end, Selection selection = null)
        {
            story = storyElement;
            Start = start;
            End = end;
            owner = selection;
        }

        public int Start { get; private set; }
        public int End { get; private set; }

        public string Text
        {
            get { return W.StoryText(story).Substring(Start, End - Start); }
            set
            {
                W.DeleteText(story, Start, End);
                if (!string.IsNullOrEmpty(value))
                {
                    // A "\r" in the value stays inside one w:t here and makes no new paragraph,
                    // whereas Word turns it into a paragraph mark.
                    W.InsertAt(story, Start, new XElement(W.Ns + "r", W.TextElement(value)));
                }
                End = Start + (value ?? "").Length;
                if (owner != null)
                {
                    owner.Moved(Start, End);
                }
            }
        }

        public Font Font { get { return new Font(story, Start, End); } }

        // An XML package holding the paragraphs that the range touches.
        public string WordOpenXML
        {
            get
            {
                // Only a document.xml part of whole paragraphs is given, without styles or other
                // parts and not trimmed to the range, whereas Word gives a full package of exactly
                // the range.
                XElement body = new XElement(W.Ns + "body");
                int pos = 0;
                foreach (XElement p in W.Paragraphs(story).ToList())
                {
                    int next = pos + W.Text(p).Length + 1;
                    if (next > Start && pos < End)
                    {
                        XElement copy = new XElement(p);
                        copy.Elements(W.Ns + "pPr").Elements(W.Ns + "sectPr").Remove();
                        body.Add(copy);
                    }
                    pos = next;
                }
                return W.Package(body).ToString();
            }
        }

        public void Delete(ref object Unit, ref object Count)
        {
            // Unit and Count are ignored, so a collapsed range deletes nothing here, whereas Word
            // deletes Count units after it.
            Text = "";
        }

        // Inserts the paragraphs of the XML (a package or a document) at the start of the range.
        public void InsertXML(string XML, ref object Transform)
        {
            XElement body = XDocument.Parse(XML).Descendants(W.Ns + "body").First();
            List<XElement> content = body.Elements().Where(e => e.Name != W.Ns + "sectPr").Select(e => new XElement(e)).ToList();
            // The range's text is kept and the content goes as whole paragraphs before the
            // paragraph holding Start, or after it when Start lies inside it, whereas Word puts
            // the XML at the range in place of its text.
            XElement p = W.ParagraphAt(story, Start, out int offset);
            if (p == null)
            {
                story.Add(content);
            }
            else if (offset == 0)
            {
                W.TopLevel(story, p).AddBeforeSelf(content);
            }
            else
            {
                W.TopLevel(story, p).AddAfterSelf(content);
            }
        }
    }

    public class Font
    {
        private readonly XElement story;
        private readonly int start, end;

        internal Font(XElement storyElement, int from, int to)
        {
            story = storyElement;
            start = from;
            end = to;
        }

        // Sets the font of the runs whose text lies within the range.
        public string Name
        {
            set
            {
                foreach (KeyValuePair<XElement, int> t in W.TextNodes(story))
                {
                    // Runs only partly inside the range keep their font and the name cannot be
                    // read back here, whereas Word sets exactly the range's characters and returns
                    // the name.
                    if (t.Value >= start && t.Value + t.Key.Value.Length <= end && t.Key.Value.Length > 0)
                    {
                        XElement run = t.Key.Parent;
                        XElement rPr = run.Element(W.Ns + "rPr");
                        if (rPr == null)
                        {
                            rPr = new XElement(W.Ns + "rPr");
                            run.AddFirst(rPr);
                        }
                        rPr.Elements(W.Ns + "rFonts").Remove();
                        rPr.AddFirst(new XElement(W.Ns + "rFonts", new XAttribute(W.Ns + "ascii", value),
                            new XAttribute(W.Ns + "hAnsi", value), new XAttribute(W.Ns + "eastAsia", value)));
                    }
                }
            }
        }
    }

    public class Selection
    {
        private readonly Documents documents;

        internal Selection(Documents owner)
        {
            documents = owner;
            Find = new Find { Selection = this };
        }

        private Document Doc { get { return documents.Active; } }

        public Find Find { get; }

        public Range Range { get { return new Range(Doc.Body, Doc.SelStart, Doc.SelEnd, this); } }

        public Fields Fields { get { return new Fields(Doc.Body); } }

        internal void Moved(int start, int end)
        {
            Doc.SelStart = start;
            Doc.SelEnd = end;
        }

        // With wdStory: to the end of the last paragraph (before its mark), or to the start.
        public void EndKey(ref object Unit, ref object Extend)
        {
            // Unit and Extend are ignored, so the selection always collapses to the end, whereas
            // Word extends it when Extend asks.
            int end = Math.Max(0, W.StoryText(Doc.Body).Length - 1);
            Moved(end, end);
        }

        public void HomeKey(ref object Unit, ref object Extend)
        {
            Moved(0, 0);
        }

        public void InsertParagraphBefore()
        {
            XElement p = W.ParagraphAt(Doc.Body, Doc.SelStart, out int offset);
            // An empty paragraph goes before the whole paragraph holding the selection start and
            // the selection shifts with its text, whereas Word puts the mark at the selection
            // start and widens the selection over the new paragraph.
            p.AddBeforeSelf(new XElement(W.Ns + "p"));
            Moved(Doc.SelStart + 1, Doc.SelEnd + 1);
        }

        public void InsertXML(string XML, ref object Transform)
        {
            Range.InsertXML(XML, ref Transform);
        }

        internal bool FindNext(string text)
        {
            int found = W.StoryText(Doc.Body).IndexOf(text, Doc.SelEnd, StringComparison.Ordinal);
            if (found >= 0)
            {
                Moved(found, found + text.Length);
            }
            return found >= 0;
        }
    }

    public class Find
    {
        internal Selection Selection;

        public string Text { get; set; }
        public bool Forward { get; set; }

        // Looks for Text forward from the selection and selects it.
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            // Every argument is ignored: the search uses Text, is case-sensitive, runs forward
            // from the selection end and never wraps or replaces, whereas Word honours FindText,
            // MatchCase, Wrap and Replace.
            return Selection.FindNext(Text);
        }
    }

    public class Fields
    {
        private readonly XElement story;

        internal Fields(XElement storyElement) { story = storyElement; }

        // Puts a field with the given code in place of the range.
        public void Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            W.DeleteText(story, Range.Start, Range.End);
            // Type and PreserveFormatting are ignored and the field gets no result text, so it
            // adds no characters to the story, whereas Word shows the field's result.
            W.InsertAt(story, Range.Start, new XElement(W.Ns + "fldSimple", new XAttribute(W.Ns + "instr", (string)Text)));
        }
    }

    public class PageSetup
    {
        public float TopMargin { get; set; }
        public float LeftMargin { get; set; }
        public float RightMargin { get; set; }
    }

    public class Window
    {
        public View View { get; } = new View();
        public Pane ActivePane { get { return new Pane(View); } }
    }

    public class Pane
    {
        internal Pane(View view) { View = view; }

        public View View { get; }
    }

    public class View
    {
        public WdViewType Type { get; set; }
        public Zoom Zoom { get; } = new Zoom();
    }

    public class Zoom
    {
        public int Percentage { get; set; }
    }

    // WordprocessingML helpers over a story: the body, or a header.
    internal static class W
    {
        internal static readonly XNamespace Ns = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        internal static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace Pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";

        internal static IEnumerable<XElement> Paragraphs(XElement story) { return story.Descendants(Ns + "p"); }

        internal static string Text(XElement p) { return string.Concat(p.Descendants(Ns + "t").Select(t => t.Value)); }

        internal static string StoryText(XElement story)
        {
            StringBuilder text = new StringBuilder();
            foreach (XElement p in Paragraphs(story))
            {
                text.Append(Text(p)).Append('\r');
            }
            return text.ToString();
        }

        // Each w:t of the story with the position of its first character.
        internal static List<KeyValuePair<XElement, int>> TextNodes(XElement story)
        {
            List<KeyValuePair<XElement, int>> nodes = new List<KeyValuePair<XElement, int>>();
            int pos = 0;
            foreach (XElement p in Paragraphs(story))
            {
                foreach (XElement t in p.Descendants(Ns + "t"))
                {
                    nodes.Add(new KeyValuePair<XElement, int>(t, pos));
                    pos += t.Value.Length;
                }
                pos++;
            }
            return nodes;
        }

        internal static XElement ParagraphAt(XElement story, int position, out int offset)
        {
            int pos = 0;
            foreach (XElement p in Paragraphs(story))
            {
                int length = Text(p).Length;
                if (position <= pos + length)
                {
                    offset = position - pos;
                    return p;
                }
                pos += length + 1;
            }
            offset = 0;
            return null;
        }

        internal static XElement TopLevel(XElement story, XElement element)
        {
            return element.AncestorsAndSelf().First(e => e.Parent == story);
        }

        internal static XElement TextElement(string text)
        {
            return new XElement(Ns + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text);
        }

        // Removes the characters from start to end; paragraph marks stay.
        internal static void DeleteText(XElement story, int start, int end)
        {
            foreach (KeyValuePair<XElement, int> t in TextNodes(story))
            {
                int from = Math.Max(start, t.Value) - t.Value;
                int to = Math.Min(end, t.Value + t.Key.Value.Length) - t.Value;
                if (to > from)
                {
                    t.Key.Value = t.Key.Value.Remove(from, to - from);
                }
            }
        }

        // Puts an element (a run or a field) at the position, splitting the run that holds it.
        internal static void InsertAt(XElement story, int position, XElement element)
        {
            KeyValuePair<XElement, int> t = TextNodes(story)
                .FirstOrDefault(n => n.Value <= position && position <= n.Value + n.Key.Value.Length && n.Key.Value.Length > 0);
            if (t.Key == null)
            {
                ParagraphAt(story, position, out int offset).Add(element);
                return;
            }
            XElement run = t.Key.Parent;
            int at = position - t.Value;
            if (at == 0)
            {
                run.AddBeforeSelf(element);
            }
            else if (at == t.Key.Value.Length)
            {
                run.AddAfterSelf(element);
            }
            else
            {
                // The run keeps the text before the position; a copy of it takes the rest.
                int k = run.Elements(Ns + "t").ToList().IndexOf(t.Key);
                XElement rest = new XElement(run);
                List<XElement> restTexts = rest.Elements(Ns + "t").ToList();
                restTexts.Take(k).Remove();
                restTexts[k].Value = t.Key.Value.Substring(at);
                run.Elements(Ns + "t").Skip(k + 1).Remove();
                t.Key.Value = t.Key.Value.Substring(0, at);
                run.AddAfterSelf(element, rest);
            }
        }

        internal static XElement Package(XElement body)
        {
            return new XElement(Pkg + "package", new XAttribute(XNamespace.Xmlns + "pkg", Pkg),
                new XElement(Pkg + "part", new XAttribute(Pkg + "name", "/word/document.xml"),
                    new XAttribute(Pkg + "contentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml"),
                    new XElement(Pkg + "xmlData",
                        new XElement(Ns + "document", new XAttribute(XNamespace.Xmlns + "w", Ns), body))));
        }
    }
}
