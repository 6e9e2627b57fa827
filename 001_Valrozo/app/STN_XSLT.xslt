<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0"
    xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:cx="http://www.xmlapp.example/DataSchema.xsd"
    exclude-result-prefixes="cx">

  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:template match="/cx:data">
    <html>
      <body>
        <xsl:for-each select="*">
          <p>
            <b><xsl:value-of select="local-name()"/></b>
            <xsl:for-each select="@*">
              <xsl:text> </xsl:text>
              <xsl:value-of select="local-name()"/>=<xsl:value-of select="."/>
            </xsl:for-each>
          </p>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>

</xsl:stylesheet>
