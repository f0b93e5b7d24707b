<?xml version="1.0" encoding="utf-8"?>
<!-- The About page: the edition, the integration's version, the installation folder and the rows of
     the installed class libraries (ready-made HTML), under the labels of Data.xml. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:param name="Edition" />
  <xsl:param name="VersionIntegration" />
  <xsl:param name="InstallationPath" />
  <xsl:param name="MStudioVersion" />
  <xsl:param name="ClassLibraries" />
  <xsl:template match="/Data">
    <html>
      <head>
        <title><xsl:value-of select="$MStudioVersion" /></title>
      </head>
      <body>
        <h1><xsl:value-of select="$MStudioVersion" /></h1>
        <table>
          <tr><td><xsl:value-of select="Label[@name='Edition']" /></td><td><xsl:value-of select="$Edition" /></td></tr>
          <tr><td><xsl:value-of select="Label[@name='Version']" /></td><td><xsl:value-of select="$VersionIntegration" /></td></tr>
          <tr><td><xsl:value-of select="Label[@name='InstallationPath']" /></td><td><xsl:value-of select="$InstallationPath" /></td></tr>
        </table>
        <xsl:if test="$ClassLibraries">
          <h2><xsl:value-of select="Label[@name='ClassLibraries']" /></h2>
          <table><xsl:value-of select="$ClassLibraries" disable-output-escaping="yes" /></table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
