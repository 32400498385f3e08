using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaEmpresa(int Identidade, string Nome);

    internal sealed class RepositorioEmpresaPostgres(BancoDados banco)
        : RepositorioPostgres<Empresa, IdentidadeEmpresa, LinhaEmpresa>(banco, "empresa"), RepositorioEmpresa
    {
        protected override LinhaEmpresa Linha(Empresa empresa) => new(empresa.Identidade.Valor, empresa.Nome.Valor);

        protected override Empresa Agregado(LinhaEmpresa linha) => new(new(linha.Identidade), new(linha.Nome));
    }
}
