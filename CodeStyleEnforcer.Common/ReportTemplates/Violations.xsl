<?xml version="1.0" encoding="utf-8"?>
<!-- Shows a violation report as a page: each file, then its violations. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/Violations">
    <html>
      <head>
        <title>Code Style Enforcer Report</title>
      </head>
      <body>
        <h1>Code Style Enforcer Report</h1>
        <p><xsl:value-of select="count(File/Violation)" /> violations in <xsl:value-of select="count(File)" /> files.</p>
        <xsl:for-each select="File">
          <h2><xsl:value-of select="@Path" /></h2>
          <table border="1" cellpadding="4">
            <tr><th>Row</th><th>Column</th><th>Rule</th><th>Description</th></tr>
            <xsl:for-each select="Violation">
              <tr>
                <td><xsl:value-of select="@Row" /></td>
                <td><xsl:value-of select="@Column" /></td>
                <td><xsl:value-of select="@Type" /></td>
                <td><xsl:value-of select="." /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
