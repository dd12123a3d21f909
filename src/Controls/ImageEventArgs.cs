/*
 * Event data that carries one TypeImageInfo to handlers; the constructor sets nothing, so the
 * raiser assigns the image after creating the args.
 */
using System;

using GalvaRio.ContentManager.Components.Business;

namespace GalvaRio.ContentManager.Controls
{
    public class ImageEventArgs:EventArgs
    {
        private TypeImageInfo _image;

        /// <summary>
        /// No checks on get or set, so handlers see whatever value was last assigned.
        /// </summary>
        public TypeImageInfo image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        public ImageEventArgs()
        {
        }

    }
}
