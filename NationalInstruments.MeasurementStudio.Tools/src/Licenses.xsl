<?xml version="1.0" encoding="utf-8"?>
<!-- The Licenses page: the licences' rows, which the License command passes as HTML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:param name="MStudioVersion" />
  <xsl:param name="LicenseItems" />
  <xsl:template match="/">
    <html>
      <body>
        <h1><xsl:value-of select="$MStudioVersion" /></h1>
        <table><xsl:value-of select="$LicenseItems" disable-output-escaping="yes" /></table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
