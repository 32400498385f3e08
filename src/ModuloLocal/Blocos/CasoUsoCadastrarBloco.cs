/*
 * Registers a new block under a farm, with either an identity generated by the block repository or
 * one the caller supplies. Both entry points build the same Atributos and run the same
 * pre-validation: the name must be free and the farm must exist. They then share a private method
 * that builds the aggregate, applies the optional area and contour, and adds it in a unit of work.
 * The path with a caller-supplied identity also rejects an identity that already exists. Every
 * rejection returns one event and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Blocos
{
    internal sealed class CasoUsoCadastrarBloco
        : CommandHandler<CadastrarBloco>, CommandHandler<CadastrarBlocoComIdentidade>
    {
        private readonly RepositorioBloco repositorioBloco;
        private readonly RepositorioFazenda repositorioFazenda;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarBloco(
            RepositorioBloco repositorioBloco,
            RepositorioFazenda repositorioFazenda,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioBloco = repositorioBloco;
            this.repositorioFazenda = repositorioFazenda;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarBloco request, CancellationToken cancellationToken)
        {
            // Atributos converts the raw farm id and name into their domain types once, for both
            // validation and construction.
            var atributos = new Atributos(request.IdentidadeFazenda, request.Nome);

            var erros = await this.PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null)
                return erros;

            // The identity is requested only after validation passes, so a rejected request never
            // asks the repository for one.
            var identidade = await this.repositorioBloco.CriarNovaIdentidade(cancellationToken).NoSync();

            return await this.Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarBlocoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.IdentidadeFazenda, request.Nome);

            var erros = await this.PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null)
                return erros;

            var identidade = new IdentidadeBloco(request.Identidade);
            
            // The identity check runs after the name and farm checks, so a request that fails
            // several checks reports only the first failure.
            var identidadeEncontrada = await this.repositorioBloco.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeBlocoJaExiste(request.Identidade));

            // This request is passed where a CadastrarBloco is expected, so its Area, Contorno and
            // IdentidadeFazenda are read through that type.
            return await this.Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null when every check passes and a one-event result otherwise. The name check
        /// runs first, so a duplicate name under a missing farm reports only NomeBlocoJaExiste.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await this.repositorioBloco.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeBlocoJaExiste(atributos.Nome.Valor));

            var fazendaFoiEncontrada = await this.repositorioFazenda.Existe(atributos.Fazenda, cancellationToken).NoSync();
            if (!fazendaFoiEncontrada)
                return Resultado.Evento(new FazendaNaoEncontrada(atributos.Fazenda.Valor));
            
            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeBloco identidade, Atributos atributos, CadastrarBloco request, CancellationToken cancellationToken)
        {
            var bloco = new Bloco(identidade, new IdentidadeFazenda(request.IdentidadeFazenda), atributos.Nome);

            // The events returned by AlterarArea and AlterarContorno are not kept. The single
            // BlocoCadastrado event built below reports the resulting state instead.
            if (request.Area is not null)
                bloco.AlterarArea(new Mathematics.Model.Dimensions.Area.Hectare(request.Area.Value));

            if (request.Contorno is not null)
                bloco.AlterarContorno(new Geometria(request.Contorno.ToArray()));

            // Adicionar runs between Begin and Commit. If it throws, Commit is skipped and the
            // using block still disposes the unit of work.
            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioBloco.Adicionar(bloco, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event is read from the aggregate after the optional changes, so Area and
            // Contorno are null when the aggregate holds none.
            return Resultado.Evento(new BlocoCadastrado(bloco.Identidade.Valor, bloco.Fazenda.Valor, bloco.Nome.Valor, bloco.Area?.Valor, bloco.Contorno?.Valor.ToArray()));
        }

        /// <summary>
        /// Holds the farm identity and entity name converted from one request, so both public
        /// Handle overloads share one conversion.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeFazenda Fazenda;
            public readonly NomeEntidade Nome;

            public Atributos(int fazenda, string nome)
            {
                Fazenda = new IdentidadeFazenda(fazenda);
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
