/*
 * Declares the drawing calls a caller can make on a PubDoc annotation's appearance: box and matrix
 * setup, colour and line state, path building followed by stroke, fill or clip, text output,
 * images, graphics-state push and pop, and raw commands. PubDocAnnotation implements every member
 * by forwarding it to one appearance stream, so the calls take effect in the order they are made.
 */
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
    /// <summary>
    /// The implementing PubDocAnnotation class carries this same GUID.
    /// </summary>
    [GuidAttribute("F3223FD1-669E-4017-9342-522105C3F491")]
    public interface IPubDocAnnotation
    {
        /// Appearance Stream Methods

        void SetAPBox(double x, double y, double width, double height);

        void SetAPMatrix(double a, double b, double c, double d, double e, double f);

        void SetCM(double a, double b, double c, double d, double e, double f);

        ///Path Construction And Drawing

        void SetTM(double a, double b, double c, double d, double e, double f);

        void SetColorStroke(double red, double green, double blue);

        void SetColorFill(double red, double green, double blue);

        void SetGrayStroke(double gray);

        void SetGrayFill(double gray);

        void SetPenWidth(double width);

        /// <summary>
        /// PubDocAnnotation casts the int straight to the appearance stream's line-cap enum, so
        /// values must follow that enum's numbering.
        /// </summary>
        void SetLineCap(int lineStyle);

        void SetLineJoin(int lineJoin);

        void SetGraphicsState(int blendMode, double penAlpha, double brushAlpha, bool textKnockout);

        void DrawMoveTo(double x, double y);

        void DrawLineTo(double x, double y);

        void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3);

        /// <summary>
        /// Takes only the first control point and the end point, as its parameters show; no second
        /// control point is passed.
        /// </summary>
        void DrawCurveToB(double x1, double y1, double x3, double y3);

        /// <summary>
        /// Takes only the second control point and the end point; no first control point is passed.
        /// </summary>
        void DrawCurveToE(double x2, double y2, double x3, double y3);

        void DrawClosePath();

        void DrawRect(double x, double y, double width, double height);

        void Stroke(bool closePath);

        void Fill(bool andStroke, bool nonZeroWidening);

        void Clip(bool nonZeroWidening);

        // Text methods

        void TextBegin(double x, double y, string fontName, double fontSize);

        void TextBeginEx(double x, double y, string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise);

        void TextMoveTo(double x, double y);

        void TextFont(string fontName, double fontSize);

        void TextFontEx(string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise);

        void TextRender(int render);

        void TextWrite(string text);

        void TextWrite(string text, double leading);

        void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise);

        void TextWriteNextLn(string text);

        void TextWriteFormat(string text);

        void TextWriteLns(string text);

        void TextEnd();

        // Image methods

        void PutImageInline(string fileName);

        void PutImage(string fileName);

        // Miscellaneous Operations

        void PushGraphicsState();

        /// <summary>
        /// Named as the partner of PushGraphicsState; nothing here checks that pushes and pops are
        /// balanced.
        /// </summary>
        void PopGraphicsState();

        void UserCommand(string command);

    }
}
