/*
 * Tracks a contact picture's file path and falls back to a bundled default image when that file
 * doesn't exist. ChangePicture copies in a new image and marks the replaced custom one as unused.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.IO;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.ModelBase;

#endregion

namespace SmartCallMonitorApplication.Models.ContactData
{
  [Serializable]
  public class Picture : Model
  {
    #region Fields

    /// <summary>
    /// Built once from the working directory when the type is initialized, so a later directory
    /// change doesn't update it.
    /// </summary>
    public static string cDefaultPicPath = Environment.CurrentDirectory
      + @"\Resources\DefaultContactPicture\profile_defaultpic.png";

    [DefaultValue( @"\Resources\DefaultContactPicture\profile_defaultpic.png" )]
    string m_SourcePath;

    #endregion

    #region Properties

    public bool HasPictureData
    {
      get
      {
        if( string.IsNullOrEmpty( SourcePath ) )
        {
          return false;
        }

        return SourcePath != cDefaultPicPath;
      }
    }

    public string SourcePath
    {
      get
      {
        // The fallback is written back into the field, so the old path is lost; a null path also
        // falls back.
        if( !File.Exists( m_SourcePath ) )
        {
          m_SourcePath = cDefaultPicPath;
        }

        return m_SourcePath;
      }
      set
      {
        m_SourcePath = value;
      }
    }

    #endregion
    public void ChangePicture( string pAbsolutePath )
    {
      // Checked before SourcePath is reassigned, so the default image is never marked unused.
      if( HasPictureData )
      {
        PictureManager.AddUnusedPicture( SourcePath );
      }
      SourcePath = PictureManager.CopyLocalContactPicture( pAbsolutePath );
    }
  }
}
