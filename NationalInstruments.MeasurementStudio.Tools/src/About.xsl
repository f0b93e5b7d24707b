<?xml version="1.0" encoding="utf-8"?>
<!-- The About page: the values the About command passes; the class libraries' rows come as HTML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:param name="MStudioVersion" />
  <xsl:param name="Edition" />
  <xsl:param name="VersionIntegration" />
  <xsl:param name="InstallationPath" />
  <xsl:param name="ClassLibraries" />
  <xsl:template match="/">
    <html>
      <body>
        <h1><xsl:value-of select="$MStudioVersion" /></h1>
        <table>
          <tr><td>Edition</td><td><xsl:value-of select="$Edition" /></td></tr>
          <tr><td>Version</td><td><xsl:value-of select="$VersionIntegration" /></td></tr>
          <tr><td>Installation folder</td><td><xsl:value-of select="$InstallationPath" /></td></tr>
          <xsl:value-of select="$ClassLibraries" disable-output-escaping="yes" />
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
