<?xml version="1.0" encoding="utf-8"?>
<!-- The Licenses page: the rows of the class libraries' licences (ready-made HTML) under the labels of
     Data.xml. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:param name="MStudioVersion" />
  <xsl:param name="LicenseItems" />
  <xsl:param name="InstallationPath" />
  <xsl:template match="/Data">
    <html>
      <head>
        <title><xsl:value-of select="$MStudioVersion" /></title>
      </head>
      <body>
        <h1><xsl:value-of select="Label[@name='Licenses']" /></h1>
        <table><xsl:value-of select="$LicenseItems" disable-output-escaping="yes" /></table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
