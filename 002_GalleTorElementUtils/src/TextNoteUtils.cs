using Autodesk.Revit.DB;
using System;

namespace GalleTor.ElementUtils
{
    public static class TextNoteUtils
    {
        /// <summary>
        /// A text note of the type at the origin, its box lineWidth wide on paper, aligned left,
        /// centred or right, and turned to run along baseVec; the up direction follows from it.
        /// </summary>
        public static TextNote NewTextNote(Document document, View view, XYZ origin, XYZ baseVec, XYZ upVec, double lineWidth, TextAlignFlags textAlign, string text, TextNoteType textNoteType)
        {
            TextNote note = TextNote.Create(document, view.Id, origin, lineWidth, text, textNoteType.Id);
            note.get_Parameter(BuiltInParameter.TEXT_ALIGN_HORZ).Set((int)(textAlign & (TextAlignFlags.TEF_ALIGN_LEFT | TextAlignFlags.TEF_ALIGN_CENTER | TextAlignFlags.TEF_ALIGN_RIGHT)));
            double angle = Math.Atan2(baseVec.Y, baseVec.X);
            if (Math.Abs(angle) > 1e-9)
                ElementTransformUtils.RotateElement(document, note.Id, Line.CreateBound(origin, origin + view.ViewDirection), angle);
            return note;
        }
    }
}
