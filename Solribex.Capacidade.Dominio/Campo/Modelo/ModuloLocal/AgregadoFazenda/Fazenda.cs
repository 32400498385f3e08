/*
 * Models a farm as a located aggregate tied to a company; unlike a block's farm link, the company
 * can later be swapped through ReassociarEmpresa, which routes the change through
 * Alteracao.Aplicar and returns its events.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda
{
    public sealed class Fazenda(IdentidadeFazenda identidade, NomeEntidade nome, IdentidadeEmpresa empresa)
        : AgregadoLocal<IdentidadeFazenda>(identidade, nome)
    {
        public IdentidadeEmpresa Empresa { get; private set; } = empresa;

        public DomainEventCollection ReassociarEmpresa(IdentidadeEmpresa novaEmpresa) => Alteracao.Aplicar(Empresa, novaEmpresa, valor => Empresa = valor);
    }

    public interface RepositorioFazenda : RepositorioNomeado<Fazenda, IdentidadeFazenda>;
}
