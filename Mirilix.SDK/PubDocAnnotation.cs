/*
 * Wraps one PDFMark annotation and the appearance stream obtained from it at construction, and
 * forwards each IPubDocAnnotation call to that stream. Most methods pass their arguments through
 * unchanged. SetAPBox turns a width and height into far-corner coordinates, and the colour setters
 * wrap three components in an RGBColor. Methods that take a line cap, line join, blend mode or
 * text render as an int cast it to the matching Brewery enum before forwarding. The constructor is
 * internal, so only this assembly creates instances; IPubDoc.AddAnnotation returns this type.
 */
using System;
using System.Runtime.InteropServices;


namespace Mirilix.SDK
{
    [GuidAttribute("F3223FD1-669E-4017-9342-522105C3F491")]
    public class PubDocAnnotation : IPubDocAnnotation
    {
        /// <summary>
        /// Set once by the constructor, which reads the annotation's size from it to create the
        /// appearance stream.
        /// </summary>
        private Mirilix.Brewery.PDFMark.Annotation mPDFAnnotation = null;
        /// <summary>
        /// The single target of every drawing call; the constructor creates it and nothing replaces
        /// it, so all output from one wrapper goes into one stream.
        /// </summary>
        private Mirilix.Brewery.PDFMark.AppearanceStream mAppearanceStream = null;

        internal PubDocAnnotation(Mirilix.Brewery.PDFMark.Annotation pAnnotation) 
        {
            mPDFAnnotation = pAnnotation;
            // Requests a stream whose box starts at the origin and spans the annotation's own
            // width and height; the first argument is a fixed string passed through StringDecoder.
            // A null pAnnotation throws here at the first member access.
            mAppearanceStream = mPDFAnnotation.GetAppearanceStream(StringDecoder.Decode("u\u0014"), 0, 0, pAnnotation.Width, pAnnotation.Height);
        }

        public void SetAPBox(double x, double y, double width, double height)
        {
            // The stream receives the far corner instead of the size, computed as origin plus
            // size: x=10, y=20, width=100, height=50 gives (10,20) to (110,70).
            mAppearanceStream.SetAPBox(x, y, x+width, y+height);
        }

        public void SetAPMatrix(double a, double b, double c, double d, double e, double f)
        {
            mAppearanceStream.SetAPMatrix(a, b, c, d, e, f);
        }

        public void SetCM(double a, double b, double c, double d, double e, double f)
        {
            mAppearanceStream.SetCM(a, b, c, d, e, f);
        }

        public void SetTM(double a, double b, double c, double d, double e, double f)
        {
            mAppearanceStream.SetTM(a, b, c, d, e, f);
        }

        public void SetColorStroke(double red, double green, double blue)
        {
            // Builds a new RGBColor on each call from the three components, in red, green, blue
            // order.
            Mirilix.Brewery.RGBColor rgb = new Mirilix.Brewery.RGBColor(red, green, blue);
            mAppearanceStream.SetColorStroke(rgb);
        }

        public void SetColorFill(double red, double green, double blue)
        {
            Mirilix.Brewery.RGBColor rgb = new Mirilix.Brewery.RGBColor(red, green, blue);
            mAppearanceStream.SetColorFill(rgb);
        }

        public void SetGrayStroke(double gray)
        {
            mAppearanceStream.SetGrayStroke(gray);
        }

        public void SetGrayFill(double gray)
        {
            mAppearanceStream.SetGrayFill(gray);
        }

        public void SetPenWidth(double width)
        {
            mAppearanceStream.SetPenWidth(width);
        }

        public void SetLineCap(int lineStyle) {
            Mirilix.Brewery.PDFMark.ApLineCapStyleEnu lineEnu =  Mirilix.Brewery.PDFMark.ApLineCapStyleEnu.ApLineCapButt;
            try
            {
                // A C# cast from int to an enum accepts every int value, so the number reaches
                // SetLineCap unchanged even when the enum has no member for it.
                lineEnu = (Mirilix.Brewery.PDFMark.ApLineCapStyleEnu)lineStyle;
            }
            catch (Exception)
            {
            }
            mAppearanceStream.SetLineCap(lineEnu);
        }

        public void SetLineJoin(int lineJoin) {
            Mirilix.Brewery.PDFMark.ApLineJoinStyleEnu lineEnu = Mirilix.Brewery.PDFMark.ApLineJoinStyleEnu.ApLineJoinBevel;           
            try
            {
                // Same int-to-enum cast as in SetLineCap, applied to the line-join enum.
                lineEnu = (Mirilix.Brewery.PDFMark.ApLineJoinStyleEnu)lineJoin;

            }
            catch (Exception)
            {
            }
            mAppearanceStream.SetLineJoin(lineEnu);
        }

        public void SetGraphicsState(int blendMode, double penAlpha, double brushAlpha, bool textKnockout)
        {
            Mirilix.Brewery.PDFMark.ApBlendModeEnum blendModeEnu = Mirilix.Brewery.PDFMark.ApBlendModeEnum.ApBlendModeNormal;
            try
            {
                // blendMode is taken as a number of the Brewery blend-mode enum, so callers must
                // use that enum's numbering; penAlpha and brushAlpha pass through unconverted.
                blendModeEnu = (Mirilix.Brewery.PDFMark.ApBlendModeEnum)blendMode;
            }
            catch (Exception)
            {
            }
            mAppearanceStream.SetGraphicsState(blendModeEnu, penAlpha, brushAlpha, textKnockout);
        }

        public void DrawMoveTo(double x, double y)
        {
            mAppearanceStream.DrawMoveTo(x, y);
        }

        public void DrawLineTo(double x, double y)
        {
            mAppearanceStream.DrawLineTo(x, y);
        }

        public void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            mAppearanceStream.DrawCurveTo(x1, y1, x2, y2, x3, y3);
        }

        public void DrawCurveToB(double x1, double y1, double x3, double y3)
        {
            mAppearanceStream.DrawCurveToB(x1, y1, x3, y3);
        }

        public void DrawCurveToE(double x2, double y2, double x3, double y3)
        {
            mAppearanceStream.DrawCurveToE(x2, y2, x3, y3);
        }

        public void DrawClosePath()
        {
            mAppearanceStream.DrawClosePath();
        }

        public void DrawRect(double x, double y, double width, double height)
        {
            // Unlike in SetAPBox, width and height go to the stream as they are, not as a far
            // corner.
            mAppearanceStream.DrawRect(x, y, width, height);
        }

        public void Stroke(bool closePath)
        {
            mAppearanceStream.Stroke(closePath);
        }

        public void Fill(bool andStroke, bool nonZeroWidening)
        {
            mAppearanceStream.Fill(andStroke, nonZeroWidening);
        }

        public void Clip(bool nonZeroWidening)
        {
            mAppearanceStream.Clip(nonZeroWidening);
        }

        public void TextBegin(double x, double y, string fontName, double fontSize)
        {
            mAppearanceStream.TextBegin(x, y, fontName, fontSize);
        }

        public void TextBeginEx(double x, double y, string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise)
        {
            Mirilix.Brewery.PDFMark.ApTextRender renderEnum = Mirilix.Brewery.PDFMark.ApTextRender.ApTextFill;
            try
            {
                // A plain cast turns the render int into the Brewery text-render enum; the
                // spacing, scale, leading and rise values pass through unchanged.
                renderEnum = (Mirilix.Brewery.PDFMark.ApTextRender)render;
            }
            catch (Exception)
            {
            }
            mAppearanceStream.TextBeginEx(x, y, fontName, fontSize, charSpace, wordSpace, horiScale, leading, renderEnum, rise);
        }

        public void TextMoveTo(double x, double y)
        {
            mAppearanceStream.TextMoveTo(x, y);
        }

        public void TextFont(string fontName, double fontSize)
        {
            mAppearanceStream.TextFont(fontName, fontSize);
        }

        public void TextFontEx(string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise)
        {
            Mirilix.Brewery.PDFMark.ApTextRender renderEnum = Mirilix.Brewery.PDFMark.ApTextRender.ApTextFill;
            try
            {
                // Same render conversion as in TextBeginEx.
                renderEnum = (Mirilix.Brewery.PDFMark.ApTextRender)render;
            }
            catch (Exception)
            {
            }
            mAppearanceStream.TextFontEx(fontName, fontSize, charSpace, wordSpace, horiScale, leading, renderEnum, rise);
        }

        public void TextRender(int render)
        {
            Mirilix.Brewery.PDFMark.ApTextRender renderEnum = Mirilix.Brewery.PDFMark.ApTextRender.ApTextFill;
            try
            {
                // This is the third place the render cast appears; each method converts on its
                // own, so changing the mapping means changing all three.
                renderEnum = (Mirilix.Brewery.PDFMark.ApTextRender)render;
            }
            catch (Exception)
            {
            }
            mAppearanceStream.TextRender(renderEnum);
        }

        public void TextWrite(string text)
        {
            mAppearanceStream.TextWrite(text);
        }

        public void TextWrite(string text, double leading)
        {
            mAppearanceStream.TextWrite(text, leading);
        }

        public void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise)
        {
            mAppearanceStream.TextWriteEx(text, charSpace, wordSpace, horiScale, rise);
        }

        public void TextWriteNextLn(string text)
        {
            mAppearanceStream.TextWriteNextLn(text);
        }

        public void TextWriteFormat(string text)
        {
            mAppearanceStream.TextWriteFormat(text);
        }

        public void TextWriteLns(string text)
        {
            mAppearanceStream.TextWriteLns(text);
        }

        public void TextEnd()
        {
            mAppearanceStream.TextEnd();
        }

        public void PutImageInline(string fileName)
        {
            mAppearanceStream.PutImageInline(fileName);
        }

        public void PutImage(string fileName)
        {
            mAppearanceStream.PutImage(fileName);
        }

        public void PushGraphicsState()
        {
            mAppearanceStream.PushGraphicsState();
        }

        public void PopGraphicsState()
        {
            // No count of pushes is kept here, so balancing pops against PushGraphicsState is left
            // to the caller.
            mAppearanceStream.PopGraphicsState();
        }

        public void UserCommand(string command)
        {
            // The command string goes to the stream unchanged, with no checks here.
            mAppearanceStream.UserCommand(command);
        }


    }
}
