/*
 * Registers a plot (talhao) under a block, with two entry points. One asks the repository for a
 * new identity, and the other accepts a caller-supplied identity after checking that it is not
 * already taken. Both first convert the raw block id and name into domain values in Atributos.
 * They then run a shared pre-validation, which rejects a duplicate name or a missing block. Both
 * end in a private Handle that builds the aggregate, applies the optional area and contour, adds
 * it inside a unit of work, and returns a registration event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Area;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Talhoes
{
    internal sealed class CasoUsoCadastrarTalhao :
        CommandHandler<CadastrarTalhao>, CommandHandler<CadastrarTalhaoComIdentidade>
    {
        private readonly RepositorioTalhao repositorioTalhao;
        private readonly RepositorioBloco repositorioBloco;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTalhao(
            RepositorioTalhao repositorioTalhao,
            RepositorioBloco repositorioBloco,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTalhao = repositorioTalhao;
            this.repositorioBloco = repositorioBloco;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTalhao request, CancellationToken cancellationToken)
        {
            // The raw request fields become domain value types once, so validation and creation
            // use the same instances.
            var atributos = new Atributos(
                bloco: request.IdentidadeBloco,
                nome: request.Nome
            );

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            // Pre-validation returns null on success, so any non-null result is a rejection event
            // returned as is.
            if (erros != null) return erros;

            // A new identity is requested only after validation passes, so rejected requests
            // consume none.
            var identidade = await repositorioTalhao.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTalhaoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(
                bloco: request.IdentidadeBloco,
                nome: request.Nome
            );

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null) return erros;

            // The caller's identity is checked only after name and block validation. A request
            // failing both reports the name or block error, not the identity conflict.
            var identidade = new IdentidadeTalhao(request.Identidade);

            var identidadeEncontrada = await repositorioTalhao.Existe(identidade, cancellationToken).NoSync();

            // An identity already in use yields an identity-exists event, and nothing is added.
            if (identidadeEncontrada) return Resultado.Evento(new IdentidadeTalhaoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            // The name check runs before the block check, and only the first failure is reported.
            // A duplicate name with a missing block returns only the name error.
            var nomeFoiEncontrado = await repositorioTalhao.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado) return Resultado.Evento(new NomeTalhaoJaExiste(atributos.Nome.Valor));

            var blocoFoiEncontrada = await repositorioBloco.Existe(atributos.Bloco, cancellationToken).NoSync();

            if (!blocoFoiEncontrada) return Resultado.Evento(new BlocoNaoEncontrado(atributos.Bloco.Valor));

            // default for IEnumerable<EventMessage> is null, which callers treat as passing.
            return default;
        }

        /// <summary>
        /// Shared creation path for both commands. The identity-carrying command is passed here
        /// through the CadastrarTalhao parameter.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTalhao identidade, Atributos atributos, CadastrarTalhao request, CancellationToken cancellationToken)
        {
            var talhao = new Talhao(
                identity: identidade,
                bloco: new IdentidadeBloco(request.IdentidadeBloco),
                nome: atributos.Nome
            );

            // Area and contour are optional and applied only when provided, so the aggregate keeps
            // its constructor state otherwise.
            if (request.Area.HasValue) talhao.AlterarArea(new Hectare(request.Area.Value));

            if (request.Contorno != null)
                talhao.AlterarContorno(new Geometria(request.Contorno?.ToArray()));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Adicionar writes through the unit's Context, so Begin must come first; Commit is
                // skipped if Adicionar throws.
                await unitOfWork.Begin().NoSync();

                await repositorioTalhao.Adicionar(talhao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event is read back from the aggregate after area and contour were applied.
            // Absent area or contour appear as null.
            return Resultado.Evento(new TalhaoCadastrado(
                identidade: talhao.Identidade.Valor,
                bloco: talhao.Bloco.Valor,
                nome: talhao.Nome.Valor,
                area: talhao.Area?.Valor,
                contorno: talhao.Contorno?.Valor?.ToArray()
            ));
        }

        /// <summary>
        /// Holds the validated block identity and name built from the request's raw int and string.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeBloco Bloco;
            public readonly NomeEntidade Nome;

            public Atributos(
                int bloco,
                string nome)
            {
                Bloco = new IdentidadeBloco(bloco);
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
