// Stand-in for the SVG Importer plug-in's UI image: only its tint is kept, there is no renderer.
using UnityEngine;

namespace SVGImporter {
    public class SVGImage : Behaviour {
        public Color32 color;
    }
}
