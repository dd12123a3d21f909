namespace GalvaRio.ContentManager.Components.Common
{
  public delegate void ReadDataComplectedEventHandler(byte[] data);
}
